/*
 * Contract for the physiotherapist repository, shaped like the injury one: a name existence check,
 * a full list and an ID-to-name map, plus TrackedObjectsState.
 */
using System.Collections.Generic;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{	
	/// <summary>
	/// Definition of methods for access to the Physiotherapists table of the DB.
	/// </summary>
	public interface IPhysioRepository : IGenericRepository<Physio>
	{
        void TrackedObjectsState();
        bool PhysioExistsInDB(string name);
        ErrorCodeApp GetPhysios(out List<Physio> physios);
        ErrorCodeApp GetPhysio_ID_Name(out Dictionary<int, string> physios);
    }
}
