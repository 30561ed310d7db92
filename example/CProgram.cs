using System;
using System.Configuration;
using System.Data.Common;
using SqlServerStandIn;

namespace Telviro.Common.Layers.DataLayer.Base.Example {
    using Telviro.Common.Database.DatabaseLayer;

    /// <summary>
    /// Example program: sets or reads a DBType's version in BaseInfo, on the SQL Server stand-in
    /// </summary>
    internal static class CProgram {
        /// <summary>
        /// <c>&lt;DBType&gt; &lt;Version&gt;</c> sets the version with the current date and prints it;
        /// <c>&lt;DBType&gt;</c> prints the stored version.
        /// </summary>
        private static int Main(string[] i_sArgs) {
            if(i_sArgs.Length < 1 || i_sArgs.Length > 2) {
                Console.Error.WriteLine("Usage: dotnet run --project example -- <DBType> [<Version>]");
                return 2;
            }
            // A program registers its provider at start under the config entry's providerName;
            // here that is the SQL Server stand-in.
            DbProviderFactories.RegisterFactory(ConfigurationManager.ConnectionStrings[CDBConnection.def_sDefaultConnectionName].ProviderName,
                                                CSqlServerStandInFactory.Instance);
            try {
                var oBaseInfo = new CDB_ExampleBaseInfo();
                oBaseInfo.EnsureTable();
                if(i_sArgs.Length == 2) {
                    oBaseInfo.EnsureRow(i_sArgs[0], i_sArgs[1]);
                    oBaseInfo.SetVersionWithDate(i_sArgs[0], i_sArgs[1], DateTime.Now);
                }
                string sVersion;
                oBaseInfo.GetVersion(i_sArgs[0], out sVersion);
                Console.WriteLine("{0}: {1}", i_sArgs[0], sVersion);
                return 0;
            } catch(CDatabaseException e) {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
