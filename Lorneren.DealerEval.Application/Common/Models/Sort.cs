/*
 * Pairs a display label with an expression that selects the sort key of TEntity, so a LINQ
 * provider can translate the key instead of running it in memory.
 */
using System.Linq.Expressions;

namespace Lorneren.DealerEval.Application.Common.Models;

public class Sort<TEntity> where TEntity : class
{
    public string Label { get; set; }
        
    /// <summary>
    /// Returning object? lets keys of any type share one property.
    /// </summary>
    public Expression<Func<TEntity, object?>> KeySelector { get; set; }
        
    public Sort(string label, Expression<Func<TEntity, object?>> keySelector)
    {
        Label = label;
        KeySelector = keySelector;
    }
}
