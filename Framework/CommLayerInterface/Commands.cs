using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace CommLayerInterface
{
    /// <summary>
    /// The command set of a protocol as a table with the columns CMD_ID, CMD_NAME and CMD_TYPE.
    /// </summary>
    public class Commands
    {
        public const string QUERY = "Query";

        public Commands(DataTable commandsTable)
        {
            CommandsTable = commandsTable;
        }

        public DataTable CommandsTable { get; }

        /// <summary>
        /// Reads a commands file: a header line, then one "id,name,type" line per command.
        /// </summary>
        public static Commands Load(string path)
        {
            return Parse(File.ReadAllLines(path));
        }

        /// <summary>
        /// Reads the lines of a commands file.
        /// </summary>
        public static Commands Parse(IEnumerable<string> lines)
        {
            var table = new DataTable("Commands");
            table.Columns.Add("CMD_ID", typeof(int));
            table.Columns.Add("CMD_NAME", typeof(string));
            table.Columns.Add("CMD_TYPE", typeof(string));
            table.PrimaryKey = new[] { table.Columns["CMD_ID"] };

            foreach (var line in lines.Skip(1))
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }

                var parts = line.Split(',');
                table.Rows.Add(int.Parse(parts[0].Trim()), parts[1].Trim(), parts[2].Trim());
            }

            return new Commands(table);
        }

        /// <summary>
        /// The type of a command, or null when the table does not hold it.
        /// </summary>
        public string GetCommandType(int cmdId)
        {
            var row = CommandsTable.Rows.Find(cmdId);
            return row == null ? null : (string)row["CMD_TYPE"];
        }
    }
}
