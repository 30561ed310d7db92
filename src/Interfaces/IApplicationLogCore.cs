namespace Telviro.Interfaces.Common.Base.Utils {
    /// <summary>
    /// Logger of the application, handed in by the library's caller
    /// </summary>
    public interface IApplicationLogCore {
    }
}
