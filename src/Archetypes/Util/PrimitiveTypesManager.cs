using System;
using System.Globalization;
using EiffelSoftware.Library.Base.kernel;
using MinoTia.Archetypes.Model;
using openehr.openehr.am.archetype.constraint_model.primitive;

namespace MinoTia.Archetypes.Util
{
    /// <summary>
    /// Turns the primitive constraints of the parsed archetype into .NET values.
    /// </summary>
    public class PrimitiveTypesManager
    {
        /// <summary>
        /// An integer, real or date range gives an Interval. A list of values, or a boolean, gives
        /// its first value converted to the member's type: through the invariant culture, or as
        /// its text for an enum, which XmlMemberInfo.SetValue parses. A value that does not
        /// convert is returned as it is.
        /// </summary>
        public static object Convert(C_PRIMITIVE item, Type type)
        {
            object value = null;
            if (item is C_INTEGER)
            {
                C_INTEGER integer = (C_INTEGER)item;
                if (integer.interval() != null)
                {
                    return new Interval(integer);
                }
                value = integer.list().i_th(1);
            }
            else if (item is C_REAL)
            {
                C_REAL real = (C_REAL)item;
                if (real.interval() != null)
                {
                    return new Interval(real);
                }
                value = real.list().i_th(1);
            }
            else if (item is C_DATE)
            {
                return new Interval((C_DATE)item);
            }
            else if (item is C_STRING)
            {
                value = ((STRING_8)((C_STRING)item).strings().i_th(1)).to_cil();
            }
            else if (item is C_BOOLEAN)
            {
                value = ((C_BOOLEAN)item).true_valid();
            }

            try
            {
                if (type.IsEnum)
                {
                    return value.ToString();
                }
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// An ISO 8601 date, also a partial one (yyyy or yyyy-mm); a missing month or day is 1.
        /// </summary>
        public static DateTime ConvertPartToDateTime(STRING_8 date)
        {
            string[] parts = date.to_cil().Split('-');
            int year = int.Parse(parts[0], CultureInfo.InvariantCulture);
            int month = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
            int day = parts.Length > 2 ? int.Parse(parts[2], CultureInfo.InvariantCulture) : 1;
            return new DateTime(year, month, day);
        }
    }
}
