/*
 * Parses text into an sbyte using the member map's number styles and culture, and hands any text
 * that fails to parse to the base converter.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Resources;

namespace iSpindel_CalroVan
{
    internal sealed class SByteStringConverter : BaseConverter
    {
        public override object ConvertFromString(string value, Context column, MemberMap info)
        {
            // Without configured styles, NumberStyles.Integer applies, so " -12 " parses to -12,
            // while "200" overflows the -128..127 range and falls to the base.
            var style = info.GetOptions().NumberStyles() ?? NumberStyles.Integer;

            if (sbyte.TryParse(value, style, info.GetOptions().Culture(), out var result))
            {
                return result;
            }

            return base.ConvertFromString(value, column, info);
        }
    }
}
