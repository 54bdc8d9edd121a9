/*
 * Turns record lists into CSV bytes and reads CSV back into typed lists, using CsvHelper with a
 * registered ClassMap. All three methods use the invariant culture, so numbers and dates don't
 * depend on the server's locale. Both read overloads end in the StreamReader version.
 */
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Common.Utilities;

namespace Lorneren.DealerEval.Web.Corporate.Services;

/// <summary>ICsvProcessor on CsvHelper: writes and reads records through the given ClassMap (header row, invariant culture).</summary>
public class CsvProcessor : ICsvProcessor
{
    public async Task<byte[]> WriteFileAsync<TEntity, TMap>(IEnumerable<TEntity> items, CancellationToken cancellationToken = default)
        where TMap : ClassMap
    {
        using var stream = new MemoryStream();
        // The inner block ends before ToArray, so the CsvWriter and StreamWriter flush their
        // buffered text into the stream first. StreamWriter writes UTF-8 by default.
        await using (var writer = new StreamWriter(stream, leaveOpen: true))
        await using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
        {
            csv.Context.RegisterClassMap<TMap>();
            await csv.WriteRecordsAsync(items, cancellationToken);
        }

        return stream.ToArray();
    }

    public async Task<List<TEntity>> ReadFileAsync<TEntity, TMap>(string inputPath) where TMap : ClassMap
    {
        // This overload opens and disposes the file's reader itself.
        using var reader = new StreamReader(inputPath);
        return await ReadFileAsync<TEntity, TMap>(reader);
    }

    public async Task<List<TEntity>> ReadFileAsync<TEntity, TMap>(StreamReader reader) where TMap : ClassMap
    {
        // leaveOpen keeps the caller's StreamReader open, so the caller still owns and disposes
        // it.
        using var csv = new CsvReader(reader, CultureInfo.InvariantCulture, leaveOpen: true);
        csv.Context.RegisterClassMap<TMap>();
        // Every record is read into memory before the list is returned.
        return await csv.GetRecordsAsync<TEntity>().ToListAsync();
    }
}
