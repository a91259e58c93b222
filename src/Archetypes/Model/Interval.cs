/*
 * Represents a range of integer, real or date values, with untyped Min and Max and flags for
 * whether each end is unbounded and whether it is included. Three constructors copy those six
 * values from openEHR C_INTEGER, C_REAL and C_DATE constraints, and date bounds are converted
 * through PrimitiveTypesManager. The other two constructors set only Min and Max, or nothing.
 */
using System;
using MinoTia.Archetypes.Model;
using MinoTia.Archetypes.Util;
using openehr.openehr.am.archetype.constraint_model.primitive;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Interval
    {
        #region Variables
        private object _min;

        public object Min
        {
            get
            {
                return _min;
            }
            set
            {
                _min = value;
            }
        }

        /// <summary>
        /// Both unbounded flags and both included flags start true, so an Interval built without a
        /// constraint object reports open ends until a caller clears the flags.
        /// </summary>
        private bool _minUnbounded = true;

        public bool MinUnbounded
        {
            get
            {
                return _minUnbounded;
            }
            set
            {
                _minUnbounded = value;
            }
        }

        private bool _minIncluded = true;

        public bool MinIncluded
        {
            get
            {
                return _minIncluded;
            }
            set
            {
                _minIncluded = value;
            }
        }

        private bool _maxIncluded = true;

        public bool MaxIncluded
        {
            get
            {
                return _maxIncluded;
            }
            set
            {
                _maxIncluded = value;
            }
        }

        private object _max;

        public object Max
        {
            get
            {
                return _max;
            }
            set
            {
                _max = value;
            }
        }

        private bool _maxUnbounded = true;

        public bool MaxUnbounded
        {
            get
            {
                return _maxUnbounded;
            }
            set
            {
                _maxUnbounded = value;
            }
        }
        #endregion

        #region Constructors
        public Interval()
        {
            
        }

        /// <summary>
        /// Sets only the two bounds and leaves both unbounded flags true. A range such as (1, 5)
        /// built here still reports both ends as unbounded unless the flags are cleared.
        /// </summary>
        public Interval(object min, object max)
        {
            _min = min;
            _max = max;
        }

        public Interval(C_INTEGER integer)
        {
            // Each of the six values is read from a fresh interval() call. The bounds are stored
            // as objects, so readers cast them back to the type the constraint returned.
            _min = integer.interval().lower();
            _max = integer.interval().upper();
            _minUnbounded = integer.interval().lower_unbounded();
            _maxUnbounded = integer.interval().upper_unbounded();
            _minIncluded = integer.interval().lower_included();
            _maxIncluded = integer.interval().upper_included();
        }

        public Interval(openehr.openehr.am.archetype.constraint_model.primitive.C_REAL real)
        {
            _min = real.interval().lower();
            _max = real.interval().upper();
            _minUnbounded = real.interval().lower_unbounded();
            _maxUnbounded = real.interval().upper_unbounded();
            _minIncluded = real.interval().lower_included();
            _maxIncluded = real.interval().upper_included();
        }

        public Interval(openehr.openehr.am.archetype.constraint_model.primitive.C_DATE date)
        {
            // Casting to object makes the null test a reference comparison and bypasses any ==
            // operator the bound's type may define. A missing bound leaves Min or Max null rather
            // than passing null to ConvertPartToDateTime.
            if ((object)date.interval().lower() != null)
                _min = PrimitiveTypesManager.ConvertPartToDateTime(date.interval().lower());
            if ((object)date.interval().upper() != null)
                _max = PrimitiveTypesManager.ConvertPartToDateTime(date.interval().upper());
            _minUnbounded = date.interval().lower_unbounded();
            _maxUnbounded = date.interval().upper_unbounded();
            _minIncluded = date.interval().lower_included();
            _maxIncluded = date.interval().upper_included();
        }
        #endregion
    }
}
