using System;

namespace MinoTia.Archetypes.Model
{
    /// <summary>
    /// MatchObject
    /// </summary>
    [Serializable]
    public class MatchObject
    {
        private object _mObject;
        /// <summary>
        /// Gets or sets the M object.
        /// </summary>
        /// <value>The M object.</value>
        public object MObject
        {
            get { return _mObject; }
            set { _mObject = value; }
        }

        private Occurrences _occurences;
        /// <summary>
        /// Gets or sets the occurences.
        /// </summary>
        /// <value>The occurences.</value>
        public Occurrences Occurences
        {
            get { return _occurences; }
            set { _occurences = value; }
        }
    }
}
