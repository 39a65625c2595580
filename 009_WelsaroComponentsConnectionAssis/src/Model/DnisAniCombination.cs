/*
 * Groups ANI strings under their DNIS, with a list type that finds an entry by DNIS and creates it
 * when it is missing.
 */
using System;
using System.Collections.Generic;

namespace Welsaro.Components.ConnectionAssistant.Model
{
    public class DnisAniCombination
    {
        public DnisAniCombination(String dnis)
        {
            DNIS = dnis;
            ANIList = new List<String>();
        }

        public String DNIS { get; private set; }
        public IList<String> ANIList { get; private set; }
    }

    public class DnisAniCombinationCollection : List<DnisAniCombination>
    {
        /// <summary>
        /// Scans the list for a matching DNIS and adds an entry only when none is found, so calling
        /// it twice with the same value adds one entry.
        /// </summary>
        public void AddDNIS(String dnis)
        {
            foreach(var combo in this)
            {
                if(combo.DNIS == dnis)
                    return;
            }
            Add(new DnisAniCombination(dnis));
        }

        /// <summary>
        /// Appends the ANI to the first entry whose DNIS matches, without checking for duplicate
        /// ANIs. If no entry matches, it creates one that already holds this ANI.
        /// </summary>
        public void AddANItoDNIS(String dnis, String ani)
        {
            foreach(var combo in this)
            {
                if(combo.DNIS == dnis)
                {
                    combo.ANIList.Add(ani);
                    return;
                }
            }

            DnisAniCombination newCombo = new DnisAniCombination(dnis);
            newCombo.ANIList.Add(ani);
            Add(newCombo);
        }
    }
}
