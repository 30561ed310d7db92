namespace Telviro.Common.Layers.DataLayer.Base {
    /// <summary>
    /// Interfejs klasy obsługującej lokalną blokadę w oparciu o tabelę JavaSystem.LOCKS
    /// </summary>
    public interface IDB_Lock {
        /// <summary>
        /// Wstawienie blokady do tabeli JavaSystem.LOCKS
        /// </summary>
        void Insert();

        /// <summary>
        /// Określenie czy rekord istnieje
        /// </summary>
        /// <returns></returns>
        bool RecordExists();

        /// <summary>
        /// Pobranie wartości licznika z bazie
        /// </summary>
        /// <returns>wartość licznika</returns>
        int GetCounter();

        /// <summary>
        /// Wykonanie UPDATE z pominięciem długich lokalnych transakcji blokujących
        /// </summary>
        /// <param name="i_nTimeout">Przerwanie długiej lokalnej transakcji (0 = tylko update, >0 = wykryj długą lokalną traknaksję po czasie i przerwij (aczkolwiek jest to raczej nierealne)</param>
        void Update(int i_nTimeout);
    }
}
