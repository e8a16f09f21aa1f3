/*
 * Holds one sensor option's quantity name with sbyte flags for use in tests and in training.
 * NameEnum converts that stored string to and from the quantity enum through QuantityIDConversion.
 */
using System;
using System.Text;

namespace LorraZo.Model
{
    // sensor options
    // parallel to table "user_settingmotionoptions"
    public class UserSettingMotionOption
    {
        public String Name { get; set; }
        public sbyte InTest { get; set; }
        public sbyte InTraining { get; set; }


        public Enums.QuantityID NameEnum
        {
            get { return QuantityIDConversion.Convert(this.Name); }
            set { this.Name = QuantityIDConversion.Convert(value); }
        }

    }
}
