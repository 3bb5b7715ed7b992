using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace iSpindel_CalroVan
{
    /// <summary>
    /// Binds SetMember through the original binder and rewrites the resulting expression.
    /// </summary>
    internal sealed class ForwardingSetMemberBinder : SetMemberBinder
    {
        /// <summary>
        /// Keeps the reference to the original SetMemberBinder.
        /// </summary>
        private readonly SetMemberBinder originalBinder;

        /// <summary>
        /// Create a new SetMemberBinder based on the original one.
        /// </summary>
        public ForwardingSetMemberBinder(SetMemberBinder original) : base(original.Name, original.IgnoreCase)
        {
            // Kept so FallbackSetMember can hand binding back to the original binder; this binder
            // only rewrites what that binder produces.
            this.originalBinder = original;
        }

        /// <summary>
        /// Rewrite the FallbackSetMember.
        /// </summary>
        public override DynamicMetaObject FallbackSetMember(DynamicMetaObject target, DynamicMetaObject value, DynamicMetaObject errorSuggestion)
        {
            // Create the fallback rewrite
            var originalExpression = originalBinder.Bind(target, new DynamicMetaObject[] { value });
            // Transform it
            return new DynamicMetaObject(new ConditionalThrowRewriter().Visit(originalExpression.Expression), originalExpression.Restrictions);
        }
    }
}
