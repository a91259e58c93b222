using System;
using System.Xml.Serialization;
using openehr.common_libs.basic;
using MinoTia.Archetypes.Model;

namespace MinoTia.Archetypes.Model
{
    /// <summary>
    /// The allowed Occurrences (min and max)
    /// </summary>
    [Serializable]
    public class Occurrences
    {
        private int? _min;
        /// <summary>
        /// Gets or sets the min.
        /// </summary>
        /// <value>The min.</value>
        public int? Min
        {
            get { return _min; }
            set { _min = value; }
        }

        private int? _max;
        /// <summary>
        /// Gets or sets the max.
        /// </summary>
        /// <value>The max.</value>
        public int? Max
        {
            get { return _max; }
            set { _max = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Occurrences"/> class.
        /// </summary>
        public Occurrences()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Occurrences"/> class.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        public Occurrences(int? min, int? max) : this()
        {
            _min = min;
            _max = max;
        }


        /// <summary>
        /// Determines whether the specified occurrence is valid occurrence.
        /// </summary>
        /// <param name="occurrence">The occurrence.</param>
        /// <returns>
        /// 	<c>true</c> if the specified occurrence is valid occurrence; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidOccurrence(int occurrence)
        {
            return IsValidMin(occurrence) && IsValidMax(occurrence);
        }


        /// <summary>
        /// Determines whether [is valid min] [the specified occurrence].
        /// </summary>
        /// <param name="occurrence">The occurrence.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid min] [the specified occurrence]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidMin(int occurrence)
        {
            // An unset bound always passes; with Min 1, an occurrence of 0 fails.
            return (!_min.HasValue) ? true : (_min.Value <= occurrence);
        }

        /// <summary>
        /// Determines whether [is valid max] [the specified occurrence].
        /// </summary>
        /// <param name="occurrence">The occurrence.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid max] [the specified occurrence]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidMax(int occurrence)
        {
            // With Max 3, occurrences 0 to 3 pass and 4 fails.
            return (!_max.HasValue) ? true : (_max.Value >= occurrence);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Occurrences"/> class.
        /// </summary>
        /// <param name="interval">The interval.</param>
        public Occurrences(INTERVAL_INTEGER_32 interval)
        {
            // Only included bounds are copied; an excluded or unbounded end leaves that side null,
            // meaning no limit.
            if (interval.lower_included())
            {
                this._min = interval.lower();
            }
            if (interval.upper_included())
            {
                this._max = interval.upper();
            }

        }
    }
}
