/*
 * Serializes any object with System.Text.Json and writes it to standard output, indented unless
 * indented is false.
 */
using System;
using System.Text.Json;

namespace Lorneren.DealerEval.Web.Shared.Extensions
{
    public static class ConsoleExtensions
    {
        public static void WriteObject(object value, bool indented = true)
        {
            Console.WriteLine(JsonSerializer.Serialize(value, new JsonSerializerOptions
            {
                WriteIndented = indented
            }));
        }
    }
}
