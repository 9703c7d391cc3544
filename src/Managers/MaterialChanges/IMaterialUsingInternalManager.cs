/*
 * Declares a manager that holds a public, settable list of material-using items and a
 * StatusChanged event raised through OnStatusChanged.
 */
using Garretor.CIM.Entities.MaterialChanges;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Garretor.CIM.Managers.MaterialChanges
{
    public interface IMaterialUsingInternalManager<TMaterialUsing> where TMaterialUsing : IMaterialUsing
    {
        event EventHandler<TMaterialUsing> StatusChanged;
        void OnStatusChanged(TMaterialUsing materialUsing);
        List<TMaterialUsing> _materialUsingList { get; set; }
    }
}
