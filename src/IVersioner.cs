using System;

namespace Telviro.Common.Layers.DataLayer.Base {
    /// <summary>
    /// Interfejs klasy służącej weryfikacji wersji BD
    /// </summary>
    public interface IVersioner {
        /// <summary>
        /// Pobranie wersji BD
        /// </summary>
        /// <param name="i_sDBType">Typ BD do sprawdzenia</param>
        /// <param name="o_sVersion">Wersja BD</param>
        void GetVersion(String i_sDBType, out String o_sVersion);

        /// <summary>
        /// Uaktualnienie wersji BD
        /// </summary>
        /// <param name="i_sDBType">Typ BD</param>
        /// <param name="i_sNewVersion">Nowa wersja BD</param>
        void SetVersion(String i_sDBType, String i_sNewVersion);

        /// <summary>
        /// Uaktualnienie wersji BD
        /// </summary>
        /// <param name="i_sDBType">Typ BD</param>
        /// <param name="i_sNewVersion">Nowa wersja BD</param>
        /// <param name="i_tmVersionDate">Data potwierdzenia BD</param>
        void SetVersionWithDate(String i_sDBType, String i_sNewVersion, DateTime i_tmVersionDate);
    }
}
