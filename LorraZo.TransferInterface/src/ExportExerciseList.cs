/*
 * Wraps the exercises of a training for export and answers which exercise IDs it contains and
 * which of them are done. Both queries walk the list in order, skip null entries and return a new
 * list, so the caller may change the result freely. ToString prints each exercise in full under a
 * numbered header.
 */
using System;  
using System.Collections.Generic;  
using System.Linq;  
using System.Text;  
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportExerciseList : IExportData
    {
        private List<ExportExercise> exercises;

        public List<ExportExercise> Exercises
        {
            get { return this.exercises; }
        }

        public ExportExerciseList()
        {
            this.exercises = new List<ExportExercise>();
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, and accepts null. The query methods
        /// and ToString allow for a null list.
        /// </summary>
        public ExportExerciseList(List<ExportExercise> exercises)
        {
            this.exercises = exercises;
        }


        #region Methods

        /// <summary>
        /// Keeps list order and duplicates. Example: for exercises with IDs 5 (done), 7 (not done)
        /// and a null entry, this returns [5, 7] and GetDoneExerciseIDs returns [5].
        /// </summary>
        public List<int> GetExerciseIDs()
        {
            List<int> l = new List<int>();

            if (this.exercises != null)
            {
                foreach (ExportExercise e in this.exercises)
                {
                    if (e != null)
                    {
                        l.Add(e.ExerciseID);
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Same walk as GetExerciseIDs, keeping only exercises whose Done flag is set. A null list
        /// gives an empty result, not null.
        /// </summary>
        public List<int> GetDoneExerciseIDs()
        {
            List<int> l = new List<int>();

            if (this.exercises != null)
            {
                foreach (ExportExercise e in this.exercises)
                {
                    if (e != null && e.Done)
                    {
                        l.Add(e.ExerciseID);
                    }
                }
            }

            return l;
        }


        #endregion

        #region Object

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // With a null list the result is an empty string, without even the heading.
            if (this.exercises != null)
            {
                sb.AppendLine("Export ExerciseList data");
                sb.AppendLine("=========================");

                for (int i = 0; i < this.exercises.Count; i++)
                {
                    ExportExercise e = this.exercises[i];

                    sb.AppendLine("ExportExercise[" + i + "]");
                    sb.AppendLine("-----------------");
                    sb.Append(e);
                    
                    sb.AppendLine();
                    sb.AppendLine();
                }
            }                        

            return sb.ToString();

        }

        #endregion
    }
}
