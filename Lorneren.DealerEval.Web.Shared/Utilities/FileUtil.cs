/*
 * Passes a file name and Base64-encoded bytes to the saveAsFile function on the given JavaScript
 * object reference.
 */
using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace Lorneren.DealerEval.Web.Shared.Utilities
{
    public static class FileUtil
    {
        public static async Task SaveAs(IJSObjectReference js, string fileName, byte[] data)
        {
            await js.InvokeVoidAsync("saveAsFile", fileName, Convert.ToBase64String(data));
        }
    }
}
