/*
 * A measured quantity with symbol, name and unit, keyed by the string QuantityID, plus the
 * navigation collections of every entity that refers to it.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class Quantity
    {
        /// <summary>
        /// Converts between the stored string QuantityID and Enums.QuantityID through
        /// QuantityIDConversion in both directions, so the two views never drift apart.
        /// </summary>
        public Enums.QuantityID QuantityIDEnum
        {
            get { return QuantityIDConversion.Convert(QuantityID); }
            set { QuantityID = QuantityIDConversion.Convert(value); }
        }

        /// <summary>
        /// Starts all nine collections empty, so a new instance never exposes a null collection.
        /// </summary>
        public Quantity()
        {
            this.cardiotests = new HashSet<CardioTest>();
            this.cardiotests1 = new HashSet<CardioTest>();
            this.exercises = new HashSet<Exercise>();
            this.exercises1 = new HashSet<Exercise>();
            this.machine_quantities = new HashSet<MachineQuantity>();
            this.protstrengthlimits = new HashSet<ProtStrengthLimit>();
            this.protstrengthlimits1 = new HashSet<ProtStrengthLimit>();
            this.protcardiolimits = new HashSet<ProtCardioLimit>();
            this.protcardiolimits1 = new HashSet<ProtCardioLimit>();
        }
    
        public string QuantityID { get; set; }
        public string Symbol { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Pairs such as cardiotests and cardiotests1 match classes holding two Quantity
        /// references, as ProtCardioLimit does with quantity and quantity1, one collection per
        /// reference.
        /// </summary>
        public virtual ICollection<CardioTest> cardiotests { get; set; }
        public virtual ICollection<CardioTest> cardiotests1 { get; set; }
        public virtual ICollection<Exercise> exercises { get; set; }
        public virtual ICollection<Exercise> exercises1 { get; set; }
        public virtual ICollection<MachineQuantity> machine_quantities { get; set; }
        public virtual ICollection<ProtStrengthLimit> protstrengthlimits { get; set; }
        public virtual ICollection<ProtStrengthLimit> protstrengthlimits1 { get; set; }
        public virtual ICollection<ProtCardioLimit> protcardiolimits { get; set; }
        public virtual ICollection<ProtCardioLimit> protcardiolimits1 { get; set; }
    }
}
