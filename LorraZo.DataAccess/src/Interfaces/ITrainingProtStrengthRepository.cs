using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access of the strength training protocol tables of the DB.
    /// </summary>
    public interface ITrainingProtStrengthRepository : IGenericRepository<ProtStrength>
    {
        /// <summary>
        /// Get all strength protocol setting from the system.
        /// </summary>
        /// <param name="protStrengths">When the method returns, contains all the protocol settings.</param>
        ErrorCodeApp GetProtStrengths(out List<ProtStrength> protStrengths);

        /// <summary>
        /// Get the default training setting for a strength training protocol.
        /// </summary>
        /// <param name="protID">The ID of the protocol to read.</param>
        /// <param name="protDefault">When the method returns, contains the default setting of the strength protocol.</param>
        ErrorCodeApp GetProtStrengthDefaults(string protID, out ProtStrengthDef protDefault);

        /// <summary>
        /// Get the training limits for a strength training protocol.
        /// </summary>
        /// <param name="protID">The ID of the protocol to read.</param>
        /// <param name="protLimit">When the method returns, contains the limit setting of the strength protocol.</param>
        ErrorCodeApp GetProtStrengthLimits(string protID, out ProtStrengthLimit protLimit);
    }
}
