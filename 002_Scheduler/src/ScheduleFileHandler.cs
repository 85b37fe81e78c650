/*
 * Saves a Schedule either as XML or as an encrypted serialized file through the injected file
 * accessor, and loads a Schedule back. Loading first reads the file as a Schedule object. When
 * that read fails, it reads a bare list of ScheduleItem and wraps it in a new Schedule. Both
 * results then get the same post-load steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FileHandler;

namespace Scheduler
{
    public partial class ScheduleFileHandler
    {
        /// <summary>
        /// Handles the disk writes for both save formats and the list read in the Load fallback.
        /// </summary>
        private readonly INonStaticFileAccessor _fileAccessor;

        public ScheduleFileHandler(INonStaticFileAccessor fileAccessor)
        {
            _fileAccessor = fileAccessor;
        }

        public enum FileExtension
        {
            Xml,
            Mos
        }

        /// <summary>
        /// Any value other than Mos, which means Xml, writes plain XML.
        /// </summary>
        public void SaveToFile(string filePath, Schedule scheduleToSave, FileExtension fileExtension)
        {
            if (fileExtension == FileExtension.Mos)
            {
                SaveFileAsMos(filePath, scheduleToSave);
            }
            else
            {
                SaveFileAsXml(filePath, scheduleToSave);
            }
        }

        /// <summary>
        /// The dictionary and flag come from the caller, not the file, so each load path sets them
        /// on the schedule.
        /// </summary>
        public Schedule Load(string filePath, bool showMemoryBankDetails, Dictionary<int, string> commandsDictionary)
        {
            Func<string, Type, object> func = LoadXml(filePath);
            Schedule schedule = null;
            try
            {
                schedule = (Schedule)func(filePath, typeof(Schedule));
                schedule.CommandsDictionary = commandsDictionary;
                schedule.ShowMemoryBankDetails = showMemoryBankDetails;
            }
            catch (InvalidOperationException) // This gets caught if trying to read a schedule of the old schedule type (list of Schedule Items rather than a schedule object) because the serializer expects the xml file to have a "Schedule" root element 
            {
                var scheduleItems = (List<ScheduleItem>)_fileAccessor.Load(filePath, typeof(List<ScheduleItem>));
                // FileVersion 0 is the version that Upgrade sees for list-format files.
                schedule = new Schedule(showMemoryBankDetails, commandsDictionary)
                {
                    FileVersion = 0,
                    Items = scheduleItems.ToArray(),
                };
            }
            finally
            {
                // Runs after either path. If both reads fail, schedule is still null, so these
                // steps are skipped and the exception propagates.
                if (schedule != null)
                {
                    schedule.Upgrade();
                    schedule.ParseMemoryBankDetails();
                    schedule.UpdateCommandNames();
                }
            }

            return schedule;
        }

        private FileExtension GetExtension(string filePath)
        {
            string extension = Path.GetExtension(filePath);
            // A path with no extension, such as "plan", throws.
            if (string.IsNullOrEmpty(extension))
            {
                throw new FileFormatException();
            }
            extension = extension.Replace(".", string.Empty);

            // For example, "plan.mos" gives ".mos", then "mos", which matches Mos. The comparison
            // is case-sensitive, so "plan.MOS" falls through to Xml.
            if (extension.Equals(FileExtension.Mos.ToString().ToLower(CultureInfo.InvariantCulture)))
            {
                return FileExtension.Mos;
            }

            return FileExtension.Xml;
        }

        private void SaveFileAsXml(string filePath, Schedule schedule)
        {
            // Passes the runtime type, so a Schedule subclass is written as that subclass.
            _fileAccessor.SaveObjectToXml(filePath, schedule, schedule.GetType());
        }

        private void SaveFileAsMos(string filePath, Schedule schedule)
        {
            _fileAccessor.SerializeObjectAndEncrypt(schedule, filePath);
        }
    }
}
