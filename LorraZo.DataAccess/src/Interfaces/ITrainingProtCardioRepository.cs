using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access of the cardio training protocol tables of the DB.
    /// </summary>
    public interface ITrainingProtCardioRepository : IGenericRepository<ProtCardio>
    {
        /// <summary>
        /// Get all cardio protocol setting from the system.
        /// </summary>
        /// <param name="protCardios">When the method returns, contains all the protocol settings.</param>
        ErrorCodeApp GetProtCardios(out List<ProtCardio> protCardios);

        /// <summary>
        /// Get the default training setting for a cardio training protocol.
        /// </summary>
        /// <param name="protID">The ID of the protocol to read.</param>
        /// <param name="protDefault">When the method returns, contains the default setting of the cardio protocol.</param>
        ErrorCodeApp GetProtCardioDefaults(string protID, out ProtCardioDef protDefault);

        /// <summary>
        /// Get the training limits for a cardio training protocol.
        /// </summary>
        /// <param name="protID">The ID of the protocol to read.</param>
        /// <param name="protLimit">When the method returns, contains the limit setting of the cardio protocol.</param>
        ErrorCodeApp GetProtCardioLimits(string protID, out ProtCardioLimit protLimit);
    }
}
