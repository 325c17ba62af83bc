/*
 * Mirrors an FTP folder tree into a per-user application-data folder. The FTP listing is read, and
 * dotless names become local folders that are walked recursively. Names with a dot are fetched
 * over HTTP from the matching path. Each name must resolve inside the download folder first, and
 * file downloads run in the background.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading.Tasks;

namespace OblaVik.Services
{
    public class FtpFileService
    {
        public static string FtpServer = "ftp://ftp.files.example/httpdocs/ForProgram/";
        public static string HttpServer = "http://files.example/ForProgram/";

        private static string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TubePlusPlus");


        private async static Task<string> GetContents(string folder = "", string method = WebRequestMethods.Ftp.ListDirectory)
        {
            try
            {
                // Each %2f is an encoded slash, so folder "a/" gives a request ending in
                // "ForProgram/%2fa/%2f".
                var request = (FtpWebRequest)WebRequest.Create(FtpServer + "%2f" + folder + "%2f");
                request.Credentials = new NetworkCredential("FTP_USERNAME", "FTP_PASSWORD");
                request.Method = method;
                request.UsePassive = true;
                request.KeepAlive = false;
                request.UseBinary = true;

                // The response is fetched synchronously and only the body read is awaited; with
                // the ListDirectory default the body is one name per line.
                using (var response = (FtpWebResponse)request.GetResponse())
                using (var ftpStream = response.GetResponseStream())
                using (var reader = new StreamReader(ftpStream))
                {
                    return await reader.ReadToEndAsync();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static string PathToDownload { get { return _path; } }

        private static bool IsInsideDownloadPath(string localPath)
        {
            // The appended separator makes sibling folders fail: with base C:\Data\TubePlusPlus\,
            // a path resolving to C:\Data\TubePlusPlus2\x is rejected.
            var basePath = Path.GetFullPath(PathToDownload).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(localPath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        

        public static void DownloadFiles(string folder = "")
        {
            // Waits on the listing, drops carriage returns and every ".." sequence, and splits on
            // newlines, so the ".." entry and the trailing line come out empty.
            string[] arrayOfDirectories = GetContents(folder).Result.Replace("\r", "").Replace("..", "").Split('\n');
                
            foreach (var dir in arrayOfDirectories)
            {
                string trimmedDir = dir;

                // The "." entry becomes empty and is skipped. Other names, such as ".hidden" or
                // "a.txt", keep their dots.
                if (trimmedDir == ".") trimmedDir = "";

                if (!String.IsNullOrEmpty(trimmedDir))
                {
                    if (!IsInsideDownloadPath(PathToDownload + "/" + folder + trimmedDir))
                    {
                        continue;
                    }

                    // The recursive call passes folder plus name and a slash, so nested paths
                    // build up as "a/b/".
                    if (!trimmedDir.Contains("."))
                    {
                        if(!Directory.Exists(PathToDownload + "/" +folder +trimmedDir))
                        {
                            Directory.CreateDirectory(PathToDownload + "/" + folder + trimmedDir);
                        }
                        DownloadFiles(folder + trimmedDir + "/");
                    }
                    else
                    {
                        var client = new WebClient();
                        // Disposes each client once its own file completes; DownloadFiles may
                        // return before then.
                        client.DownloadFileCompleted += (s, e) => client.Dispose();

                        client.DownloadFileAsync(new Uri(HttpServer + folder + trimmedDir), PathToDownload + "/"+folder+trimmedDir);

                    }

                }
            }
        }
    }
}
