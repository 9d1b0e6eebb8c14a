/*
 * Fluent setters for RangeDefinition. Each stores its argument on the target and returns that same
 * instance, so calls chain, for example def.WithMinimum(f).WithMaximum(g).WithDependency(t).
 */
using System;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataDefinition
{
    public static class DefinitionExtension
    {
        public static RangeDefinition WithMinimum(this RangeDefinition target, Func<double> calculation)
        {
            // The function is stored, not invoked here, and a null is stored as given.
            target.MinimumCalculation = calculation;
            return target;
        }

        public static RangeDefinition WithMaximum(this RangeDefinition target, Func<double> calculation)
        {
            target.MaximumCalculation = calculation;
            return target;
        }

        public static RangeDefinition WithDependency(this RangeDefinition target, ComObjectType dependency)
        {
            // Dependencies build up call by call, with no duplicate check at this point.
            target.Dependencies.Add(dependency);
            return target;
        }
    }
}
