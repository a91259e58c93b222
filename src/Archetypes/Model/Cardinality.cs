/*
 * Holds a cardinality constraint as plain CLR values: integer lower and upper bounds, a flag for
 * each bound, and nullable ordering and uniqueness flags. The parameterless constructor leaves
 * every value at its default, with the three nullable flags null. The second constructor fills all
 * of them from an openEHR CARDINALITY object in one pass.
 */
using System;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Cardinality
    {
        // lower
        private int _lower;

        public int Lower
        {
            get
            {
                return _lower;
            }
            set
            {
                _lower = value;
            }
        }
        // is_LowerDefined
        private bool _isLowerDefined;

        public bool IsLowerDefined
        {
            get
            {
                return _isLowerDefined;
            }
            set
            {
                _isLowerDefined = value;
            }
        }

        // upper
        private int _upper;

        public int Upper
        {
            get
            {
                return _upper;
            }
            set
            {
                _upper = value;
            }
        }

        // is_UpperDefined
        private bool _isUpperDefined;

        public bool IsUpperDefined
        {
            get
            {
                return _isUpperDefined;
            }
            set
            {
                _isUpperDefined = value;
            }
        }

        // Ordered
        private Boolean? _isOrdered = null;

        public Boolean? IsOrdered
        {
            get
            {
                return _isOrdered;
            }
            set
            {
                _isOrdered = value;
            }
        }

        // Unordered
        private Boolean? _isUnordered = null;

        public Boolean? IsUnordered
        {
            get
            {
                return _isUnordered;
            }
            set
            {
                _isUnordered = value;
            }
        }

        // Unique
        private Boolean? _isUnique = null;

        public Boolean? IsUnique
        {
            get
            {
                return _isUnique;
            }
            set
            {
                _isUnique = value;
            }
        }

        public Cardinality()
        {
        }

        /// <summary>
        /// Copies each value from the CARDINALITY's interval and flags. The lower bound is written
        /// straight to its field and the upper bound goes through its setter, which here has the
        /// same effect. IsLowerDefined and IsUpperDefined receive whether each bound is included in
        /// the interval. IsUnordered is always set to the negation of IsOrdered, so after this
        /// constructor neither is null and exactly one of them is true.
        /// </summary>
        public Cardinality(openehr.openehr.am.archetype.constraint_model.CARDINALITY cardinality)
            : this()
        {
            _lower = cardinality.interval().lower();
            IsLowerDefined = cardinality.interval().lower_included();
            Upper = cardinality.interval().upper();
            IsUpperDefined = cardinality.interval().upper_included();
            IsOrdered = cardinality.is_ordered();
            IsUnordered = !cardinality.is_ordered();
            IsUnique = cardinality.is_unique();
        }
    }
}
