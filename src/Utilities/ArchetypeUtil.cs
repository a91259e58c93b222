using System;
using System.IO;
using System.Collections.Generic;
using MinoTia.Archetypes.Model;
using EiffelSoftware.Library.Base.structures.list;

namespace MinoTia.Utilities
{
    public class ArchetypeUtil
    {
        /// <summary>
        /// Writes the text to a temporary file because the Archetype model is built from a file
        /// name; the file is deleted again once it is read. Returns null for null or empty input.
        /// </summary>
        public static Archetype ParseArchetype(string archetypeData)
        {
            if (!string.IsNullOrEmpty(archetypeData)) {
                string fileName = System.IO.Path.GetTempFileName();

                try
                {
                    using (System.IO.StreamWriter writer = new StreamWriter(File.OpenWrite(fileName)))
                    {
                        writer.Write(archetypeData);
                    }

                    return new MinoTia.Archetypes.Model.Archetype(fileName);
                }
                finally
                {
                    File.Delete(fileName);
                }
            }

            return null;
        }


        /// <summary>
        /// Convert an EiffelSoftware Arrayed List to a .Net List
        /// </summary>
        /// <param name="adlList">The adl list.</param>
        /// <returns></returns>
        public static List<object> ToList(ARRAYED_LIST_REFERENCE adlList)
        {
            List<object> list = new List<object>();
            // Eiffel lists are indexed from 1 to count inclusive, so a list of 3 yields indices 1,
            // 2, 3.
            for (int i = 1; i <= adlList.count(); i++)
            {
                list.Add(adlList.i_th(i));
            }
            return list;
        }

    }
}
