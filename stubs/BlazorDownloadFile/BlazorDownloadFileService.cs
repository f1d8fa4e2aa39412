// Stand-in for the BlazorDownloadFile package (not served here): hands a file to the browser as a
// download through JS interop (wwwroot/download.js).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace BlazorDownloadFile
{
    public interface IBlazorDownloadFileService
    {
        ValueTask DownloadFile(string fileName, byte[] bytes, string contentType);
    }

    public class BlazorDownloadFileService : IBlazorDownloadFileService
    {
        private readonly IJSRuntime jsRuntime;

        public BlazorDownloadFileService(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        public async ValueTask DownloadFile(string fileName, byte[] bytes, string contentType)
        {
            await using var module = await jsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/BlazorDownloadFile/download.js");
            await module.InvokeVoidAsync("downloadFile", fileName, Convert.ToBase64String(bytes), contentType);
        }
    }

    public static class BlazorDownloadFileServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazorDownloadFile(this IServiceCollection services)
            => services.AddScoped<IBlazorDownloadFileService, BlazorDownloadFileService>();
    }
}
