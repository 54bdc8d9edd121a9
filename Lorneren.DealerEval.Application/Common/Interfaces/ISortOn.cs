/*
 * Looks up a named sort definition by reflection. A sort catalogue type implements ISortOn and
 * exposes its sorts as public static fields of type Sort<TEntity>. GetSort reads those fields and
 * returns the one whose Label matches exactly; QueryableExtensions uses it to turn a client's
 * column label into a key selector.
 */
using System.Reflection;
using Lorneren.DealerEval.Application.Common.Models;

namespace Lorneren.DealerEval.Application.Common.Interfaces
{
    public interface ISortOn<TEntity> where TEntity : class
    {
        public static Sort<TEntity> GetSort<TSortsOn>(string sortLabel) where TSortsOn : ISortOn<TEntity>
        {
            // Only public static fields of the exact type Sort<TEntity> are found; properties and
            // instance fields are ignored, and the label comparison is case-sensitive.
            var results = typeof(TSortsOn).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(field => field.FieldType == typeof(Sort<TEntity>))
                .Select(field => (Sort<TEntity>) field.GetValue(null)!)
                .Where(sort => sort.Label == sortLabel)
                .ToArray();

            // Exactly one match is required: duplicate labels and unknown labels both throw
            // ArgumentException.
            if (results.Length > 1)
            {
                throw new ArgumentException("Multiple sorts with label " + sortLabel + " found");
            }

            if (results.Length == 0)
            {
                throw new ArgumentException("Sort not found with label " + sortLabel);
            }

            return results.Single();
        }
    }
}
