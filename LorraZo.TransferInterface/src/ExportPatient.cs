/*
 * Holds the patient details sent with a training: client ID, name, age, maximum heart rate,
 * height, gender and weight. Values go in through one of three constructors or through setters,
 * and none are checked. ToString prints them one per line.
 */
using System;  
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportPatient : IExportData
    {
        private int clientID;
        private string name;
        private int age;
        private int maxHR;
        private int height;
        private Gender gender;
        private int weight;

        /// <summary>
        /// Defaults are zero numbers, an empty name and Gender.MALE.
        /// </summary>
        public ExportPatient()
		{
            this.clientID = 0;
            this.name = string.Empty;
            this.age = 0;
            this.maxHR = 0;
            this.height = 0;
            this.gender = Gender.MALE;
			this.weight	= 0;
		}
			
		/// <summary>
		/// Chains to the full constructor with maxHR 0. This overload therefore leaves MaxHR at 0,
		/// just as the parameterless one does.
		/// </summary>
		public ExportPatient(int clientID, string name, int age, int height, Gender sex, int weight)
            : this(clientID, name, age, height, sex, weight, 0)
		{
		}
		
		/// <summary>
		/// The parameter order differs from the field order. Height comes before sex and weight and
		/// maxHR is last, while the fields keep maxHR right after age. Named arguments help avoid
		/// mixing up the adjacent ints.
		/// </summary>
		public ExportPatient(int clientID, string name, int age, int height, Gender sex, int weight, int maxHR)
		{
            this.clientID = clientID;
            this.name = name;
            this.age = age;
            this.maxHR = maxHR;
            this.height = height;
            this.gender = sex;
			this.weight	= weight;
		}

        public int ClientID
        {
            get { return this.clientID; }
            set { this.clientID = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }		
        }
        
        public int Age
        {
            get { return this.age; }
            set { this.age = value; }
        }

        public int MaxHR
        {
            get { return this.maxHR; }
            set { this.maxHR = value; }
        }
        
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }
        
        public Gender Gender
        {
            get { return this.gender; }
            set { this.gender = value; }
        }
        
        public int Weight
        {
            get { return this.weight; }
            set { this.weight = value; }
	    }

        #region Object

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // The gender value is labelled "Sex" in the output, though the property is Gender. A
            // null Name prints as an empty value.
            string s = "Export Patient data\r\n"
                    + "====================\r\n"
                    + "ClientID = " + this.clientID.ToString() + "\r\n"
                    + "Name = " + this.name + "\r\n"
                    + "Age = " + this.age.ToString() + "\r\n"
                    + "MaxHR = " + this.maxHR.ToString() + "\r\n"
                    + "Height = " + this.height.ToString() + "\r\n"
                    + "Sex = " + this.gender.ToString() + "\r\n"
                    + "Weight = " + this.weight.ToString();

            return s;
        }
        #endregion
    }
}
