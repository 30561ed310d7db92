// Stand-in for SQL Server, which can't be had here: a SQLite command that takes the T-SQL date
// literal CONVERT(DATETIME, '<literal>', 120), which SQLite lacks.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn {
    /// <summary>
    /// Command of the SQL Server stand-in
    /// </summary>
    public class CSqlServerStandInCommand : SqliteCommand {
        /// <summary>	CONVERT of a string literal to DATETIME in style 120 </summary>
        private static readonly Regex def_rxConvert = new Regex(@"CONVERT\s*\(\s*DATETIME\s*,\s*'([^']*)'\s*,\s*120\s*\)", RegexOptions.IgnoreCase);

        /// <summary>
        /// The text as SQLite takes it: each CONVERT becomes its literal, which must be a valid
        /// style-120 date (yyyy-MM-dd HH:mm:ss); any other fails, as on SQL Server.
        /// </summary>
        public override string CommandText {
            get {
                return base.CommandText;
            }
            set {
                base.CommandText = value == null ? null : def_rxConvert.Replace(value, oMatch => {
                    DateTime tmValue;
                    if(!DateTime.TryParseExact(oMatch.Groups[1].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out tmValue)) {
                        throw new SqliteException("Conversion failed when converting date and/or time from character string.", 1);
                    }
                    return "'" + oMatch.Groups[1].Value + "'";
                });
            }
        }
    }
}
