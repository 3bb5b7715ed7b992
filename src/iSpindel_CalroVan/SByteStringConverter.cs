using System.Globalization;
using System.Linq.Expressions;
using System.Resources;

namespace iSpindel_CalroVan
{
    internal sealed class SByteStringConverter : BaseConverter
    {
        public override object __n7c63e75336e51cf9e6cd47b6(string value, Context column, MemberMap info)
        {
            // Options without a style value fall back to NumberStyles.Integer, so only plain
            // signed integers parse here.
            var style = info.GetOptions().NumberStyles() ?? NumberStyles.Integer;

            if (sbyte.TryParse(value, style, info.GetOptions().Culture(), out var result))
            {
                return result;
            }

            return base.__n7c63e75336e51cf9e6cd47b6(value, column, info);
        }
    }
}
