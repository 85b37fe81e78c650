using System;

namespace Scheduler
{
    public partial class ScheduleFileHandler
    {
        /// <summary>
        /// Picks the reader by file extension: .mos files are decrypted first, all others are read
        /// as plain XML.
        /// </summary>
        private Func<string, Type, object> LoadXml(string filePath)
        {
            if (GetExtension(filePath) == FileExtension.Mos)
            {
                return _fileAccessor.DecryptAndDeserializeObject;
            }

            return _fileAccessor.Load;
        }
    }
}
