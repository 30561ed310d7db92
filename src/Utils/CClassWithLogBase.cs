namespace Telviro.Common.Base.Utils {
    using Telviro.Interfaces.Common.Base.Utils;

    /// <summary>
    /// Base of classes that keep the application's logger
    /// </summary>
    public class CClassWithLogBase {
        /// <summary>	Message logger </summary>
        protected readonly IApplicationLogCore m_oApplicationLogCore;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        protected CClassWithLogBase(IApplicationLogCore i_oApplicationLogCore) {
            m_oApplicationLogCore = i_oApplicationLogCore;
        }
    }
}
