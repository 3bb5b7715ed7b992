using System.Globalization;
using System.Linq.Expressions;
using System.Resources;

namespace iSpindel_CalroVan
{
    internal sealed class SByteStringConverter : BaseConverter
    {
        public override object ParseSByte(string value, Context column, MemberMap info)
        {
            // Options without a style value fall back to NumberStyles.Integer, so only plain
            // signed integers parse here.
            var style = info.GetOptions().rkm() ?? NumberStyles.Integer;

            if (sbyte.TryParse(value, style, info.GetOptions().lds(), out var result))
            {
                return result;
            }

            return base.ParseSByte(value, column, info);
        }
    }
}
