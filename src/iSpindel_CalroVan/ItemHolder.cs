/*
 * Stores a target, an index and an owner on a ConnectionInfo, each behind a plain read-write
 * property with no checks, so callers may set any value, including null.
 */
using System;

namespace iSpindel_CalroVan
{
    internal sealed class ItemHolder : ConnectionInfo
    {
        private ChartMouseButton target;

        private int index;

        private FormatMatch owner;

        public ChartMouseButton Target
        {
            get => target;
            set => target = value;
        }

        public int Index
        {
            get => index;
            set => index = value;
        }

        public FormatMatch Owner
        {
            get => owner;
            set => owner = value;
        }
    }
}
