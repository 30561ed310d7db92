using System.Data.Common;

namespace Telviro.Common.Database.DatabaseLayer {
    /// <summary>
    /// Definicje warstwy BD
    /// </summary>
    public static class CDatabaseLayerDefs {
        /// <summary>
        /// Handler of the data adapter's RowUpdating event, called before each row is sent
        /// </summary>
        public delegate void RowUpdatingEventHandler(object i_oSender, RowUpdatingEventArgs i_oArgs);

        /// <summary>
        /// Handler of the data adapter's RowUpdated event, called after each row is sent
        /// </summary>
        public delegate void RowUpdatedEventHandler(object i_oSender, RowUpdatedEventArgs i_oArgs);
    }
}
