/*
 * Abstraction over CsvHelper that writes a sequence of entities to CSV bytes and reads CSV rows
 * back into a list. A CsvHelper ClassMap type parameter sets the column layout in both directions.
 * Reading takes either a file path or an already-open StreamReader.
 */
using CsvHelper.Configuration;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Common.Utilities
{
    public interface ICsvProcessor
    {
        Task<byte[]> WriteFileAsync<TEntity, TMap>(
            IEnumerable<TEntity> items,
            CancellationToken cancellationToken = default) where TMap : ClassMap;

        Task<List<TEntity>> ReadFileAsync<TEntity, TMap>(
            string inputPath) where TMap : ClassMap;

        Task<List<TEntity>> ReadFileAsync<TEntity, TMap>(
            StreamReader reader) where TMap : ClassMap;
    }
}
