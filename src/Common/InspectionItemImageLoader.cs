/*
 * Downloads pictures for inspection items or for corrective actions, writes each to a local file
 * and records that file's path in the matching SQLite row. A caller builds the loader with one
 * kind of list and then calls StartAsync or StartCAAsync. The list is cut into batches of 100.
 * Within a batch a semaphore caps how many downloads run at once, and the next batch starts only
 * after the current one has finished. Each picture tries its thumbnail URL and then its full
 * picture URL, with HTTP retries and a WebRequest fallback. On success the row's retry state is
 * cleared and the main form's counters are refreshed; on failure a retry counter on the row goes
 * up.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Data.SQLite;
using IxsaVo.Model;
using IxsaVo.DAL;

namespace IxsaVo.Common
{
    public class InspectionItemImageLoader
    {
        /// <summary>
        /// Each constructor sets only one of _items and _CAitems. The other stays null, which makes
        /// the matching Start method return at once.
        /// </summary>
        private readonly List<Inspection_Item_PicturesModel> _items;
        private readonly List<Corrective_Actions_PicturesModel> _CAitems;
        /// <summary>
        /// Shared by every instance and built once by CreateHttpClient when the class is first
        /// used, so connections can be pooled across batches and pictures.
        /// </summary>
        private static readonly HttpClient _httpClient = CreateHttpClient();
        /// <summary>
        /// Concurrency caps for the two kinds of list. Each cap applies per batch, through a new
        /// semaphore.
        /// </summary>
        private readonly int _maxParallelDownloads;
        private readonly int _maxcaParallelDownloads;

        /// <summary>
        /// Items per batch: for example, a list of 250 runs as batches of 100, 100 and 50.
        /// </summary>
        private const int ITEM_DOWNLOAD_BATCH_SIZE = 100;
        private const int CA_DOWNLOAD_BATCH_SIZE = 100;

        private static HttpClient CreateHttpClient()
        {
            // ServicePointManager settings are process-wide, so they also govern the
            // HttpWebRequest fallback and any other request the application makes. They allow up
            // to 20 connections per host and stop requests from waiting for a 100-Continue reply.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.DefaultConnectionLimit = 20;
            ServicePointManager.SecurityProtocol =
                SecurityProtocolType.Tls |
                SecurityProtocolType.Tls11 |
                SecurityProtocolType.Tls12;

            // Accepts a server certificate only when the platform reported no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

            // The handler goes through the system default proxy and decompresses gzip or deflate
            // responses.
            HttpClientHandler handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                UseProxy = true,
                Proxy = WebRequest.DefaultWebProxy
            };

            if (handler.Proxy != null)
            {
                // Authenticates to the proxy with the logged-on user's credentials.
                handler.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            HttpClient client = new HttpClient(handler);
            // Each HttpClient call gives up after 60 seconds. The timeout surfaces as an
            // exception, which the retry loop in DownloadImageBytesAsync catches.
            client.Timeout = TimeSpan.FromSeconds(60);
            // Keeps connections alive so that later downloads can reuse them.
            client.DefaultRequestHeaders.ConnectionClose = false;
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0");

            return client;
        }

        public InspectionItemImageLoader(
            List<Inspection_Item_PicturesModel> items,
            int maxParallelDownloads = 6)
        {
            // A null list becomes empty, so StartAsync simply returns.
            _items = items ?? new List<Inspection_Item_PicturesModel>();
            _maxParallelDownloads = maxParallelDownloads;
        }

        public InspectionItemImageLoader(
            List<Corrective_Actions_PicturesModel> caitems,
            int maxParallelDownloads = 4)
        {
            _CAitems = caitems ?? new List<Corrective_Actions_PicturesModel>();
            _maxcaParallelDownloads = maxParallelDownloads;
        }

        public async Task StartAsync()
        {
            // Returns at once for an empty list, or for an instance built with the
            // corrective-action constructor, where _items is null.
            if (_items == null || _items.Count == 0)
                return;

            for (int i = 0; i < _items.Count; i += ITEM_DOWNLOAD_BATCH_SIZE)
            {
                List<Inspection_Item_PicturesModel> batch =
                    _items.Skip(i).Take(ITEM_DOWNLOAD_BATCH_SIZE).ToList();

                // Each batch is awaited before the next window is cut, so only one batch is in
                // flight at a time.
                await ProcessInspectionItemBatchAsync(batch);
            }
        }

        public async Task StartCAAsync()
        {
            if (_CAitems == null || _CAitems.Count == 0)
                return;

            // Same batching as StartAsync, over the corrective-action list with its own batch size
            // and concurrency cap.
            for (int i = 0; i < _CAitems.Count; i += CA_DOWNLOAD_BATCH_SIZE)
            {
                List<Corrective_Actions_PicturesModel> batch =
                    _CAitems.Skip(i).Take(CA_DOWNLOAD_BATCH_SIZE).ToList();

                await ProcessCorrectiveActionBatchAsync(batch);
            }
        }

        private async Task ProcessInspectionItemBatchAsync(
    List<Inspection_Item_PicturesModel> batch)
        {
            // Creates a fresh semaphore for each batch, sized by the cap. Because the using block
            // wraps the await, the semaphore is disposed only after every task of the batch has
            // completed.
            using (SemaphoreSlim throttler = new SemaphoreSlim(_maxParallelDownloads))
            {
                // Select is lazy. Task.WhenAll enumerates it, which starts every task of the batch
                // at once; the tasks then queue on the semaphore.
                IEnumerable<Task> tasks = batch.Select(model =>
                    ProcessInspectionItemWithThrottleAsync(model, throttler));

                await Task.WhenAll(tasks);
            }
        }

        private async Task ProcessCorrectiveActionBatchAsync(
            List<Corrective_Actions_PicturesModel> batch)
        {
            using (SemaphoreSlim throttler = new SemaphoreSlim(_maxcaParallelDownloads))
            {
                IEnumerable<Task> tasks = batch.Select(model =>
                    ProcessCorrectiveActionWithThrottleAsync(model, throttler));

                await Task.WhenAll(tasks);
            }
        }

        private async Task ProcessInspectionItemWithThrottleAsync(
            Inspection_Item_PicturesModel model,
            SemaphoreSlim throttler)
        {
            // The slot is taken before the try, so the finally block releases only a slot this
            // task actually holds.
            await throttler.WaitAsync();
            try
            {
                // Try to download, fallback: for invalid thumbnail, use main image
                byte[] bytes = await DownloadImageBytesAsync(model.ThumbnailPath, model.PicturePath);
                // An empty array counts as a failure, because GetByteArrayAsync returns zero bytes
                // for an empty body.
                if (bytes != null && bytes.Length > 0)
                {
                    // Saving runs inside the try, so an error while writing the file or updating
                    // the row is also caught and recorded as a download failure.
                    SaveImageToSqlite(model, bytes);
                }
                else
                {
                    MarkItemImageDownloadFailure(model, "Image download returned empty content.");
                }
            }
            catch (Exception ex)
            {
                // Download and save errors are stored on the row and logged instead of rethrown,
                // so one bad picture does not fault Task.WhenAll for the rest of the batch.
                MarkItemImageDownloadFailure(model, ex.Message);
                CommonMethods.LogError(
                    "PictureId=" + (model.PictureId.HasValue ? model.PictureId.Value.ToString() : "null") +
                    ", Thumb=" + model.ThumbnailPath +
                    ", PicturePath=" + model.PicturePath +
                    ", Error=" + ex.Message,
                    "InspectionItemImageLoader.ProcessInspectionItemWithThrottleAsync",
                    false);
            }
            finally
            {
                // Releasing in finally lets the next queued task start even when this one failed.
                throttler.Release();
            }
        }

        private async Task ProcessCorrectiveActionWithThrottleAsync(
            Corrective_Actions_PicturesModel model,
            SemaphoreSlim throttler)
        {
            // Mirrors the inspection-item path, but uses the corrective-action save and failure
            // methods and logs car_pic_ID.
            await throttler.WaitAsync();
            try
            {
                // Same fallback logic for CA
                byte[] bytes = await DownloadImageBytesAsync(model.ThumbnailPath, model.PicturePath);
                if (bytes != null && bytes.Length > 0)
                {
                    SaveCAImageToSqlite(model, bytes);
                }
                else
                {
                    MarkCAImageDownloadFailure(model, "Image download returned empty content.");
                }
            }
            catch (Exception ex)
            {
                MarkCAImageDownloadFailure(model, ex.Message);
                CommonMethods.LogError(
                    "car_pic_ID=" + (model.car_pic_ID.HasValue ? model.car_pic_ID.Value.ToString() : "null") +
                    ", Thumb=" + model.ThumbnailPath +
                    ", PicturePath=" + model.PicturePath +
                    ", Error=" + ex.Message,
                    "InspectionItemImageLoader.ProcessCorrectiveActionWithThrottleAsync",
                    false);
            }
            finally
            {
                throttler.Release();
            }
        }

        /// <summary>
        /// Returns the bytes from the first URL that answers, trying the thumbnail URL first and
        /// then the picture URL. Each URL gets up to three HttpClient attempts followed by one
        /// WebRequest attempt, so at most eight requests are made in all. If every attempt fails,
        /// the last exception is thrown. If both URLs are blank, the list is empty and a generic
        /// exception is thrown instead.
        /// </summary>
        private async Task<byte[]> DownloadImageBytesAsync(string thumbnailUrl, string pictureUrl)
        {
            List<string> urlsToTry = new List<string>();
            string normalizedThumb = NormalizeUrl(thumbnailUrl);
            string normalizedPicture = NormalizeUrl(pictureUrl);

            if (!string.IsNullOrWhiteSpace(normalizedThumb))
                urlsToTry.Add(normalizedThumb);

            // The picture URL is skipped when it equals the thumbnail URL ignoring case, so a
            // shared URL is not tried twice.
            if (!string.IsNullOrWhiteSpace(normalizedPicture) &&
                !urlsToTry.Contains(normalizedPicture, StringComparer.OrdinalIgnoreCase))
                urlsToTry.Add(normalizedPicture);

            Exception lastException = null;

            foreach (string url in urlsToTry)
            {
                // First: HttpClient with retries
                for (int attempt = 1; attempt <= 3; attempt++)
                {
                    try
                    {
                        return await _httpClient.GetByteArrayAsync(url);
                    }
                    catch (Exception ex)
                    {
                        lastException = ex;

                        CommonMethods.LogError(
                            "Attempt=" + attempt + ", Url=" + url + ", Error=" + ex.Message,
                            "InspectionItemImageLoader.DownloadImageBytesAsync",
                            false);

                        // Waits 1 second after attempt 1 and 2 seconds after attempt 2. No wait
                        // follows attempt 3, because the fallback comes next.
                        if (attempt < 3)
                            await Task.Delay(attempt * 1000);
                    }
                }

                // Second: WebRequest fallback
                try
                {
                    // This call is synchronous: it blocks the current thread, still holding its
                    // semaphore slot, for as long as its 60-second timeouts allow.
                    return DownloadWithWebRequest(url);
                }
                catch (Exception ex)
                {
                    lastException = ex;

                    CommonMethods.LogError(
                        "Fallback failed. Url=" + url + ", Error=" + ex.Message,
                        "InspectionItemImageLoader.DownloadImageBytesAsync",
                        false);
                }
            }

            throw lastException ?? new Exception("Image download failed.");
        }

        /// <summary>
        /// Fetches the URL with a blocking HttpWebRequest GET and reads the whole body into memory.
        /// GetResponse throws a WebException for error status codes, and the caller catches it.
        /// </summary>
        private byte[] DownloadWithWebRequest(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = WebRequestMethods.Http.Get;
            // Timeout bounds getting the response and ReadWriteTimeout bounds each read from the
            // stream, both at 60 seconds.
            request.Timeout = 60000;
            request.ReadWriteTimeout = 60000;
            request.UserAgent = "Mozilla/5.0";

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (System.IO.Stream stream = response.GetResponseStream())
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private string NormalizeUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return url;

            url = url.Trim();

            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring("https://".Length);
                // Replace works on non-overlapping pairs, so one pass turns "///" into "//". The
                // loop repeats until no pair is left.
                while (rest.Contains("//"))
                    rest = rest.Replace("//", "/");
                return "https://" + rest;
            }

            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring("http://".Length);
                while (rest.Contains("//"))
                    rest = rest.Replace("//", "/");
                return "http://" + rest;
            }

            // Without an http or https prefix, every double slash in the whole string is
            // collapsed, so "//server/share" becomes "/server/share".
            while (url.Contains("//"))
                url = url.Replace("//", "/");

            return url;
        }

        /// <summary>
        /// Writes the image to its local file, then points the matching row at that file and clears
        /// its retry count, failure flag and last error. The file path is built from both ids plus
        /// the picture path, or the thumbnail path when the picture path is blank.
        /// </summary>
        private void SaveCAImageToSqlite(Corrective_Actions_PicturesModel model, byte[] bytes)
        {
            int updated = 0;
            string localPath = CommonMethods.GetCorrectiveActionImageLocalPath(
                model.car_pic_ID,
                model.mcar_pic_ID,
                !string.IsNullOrWhiteSpace(model.PicturePath)
                    ? model.PicturePath
                    : model.ThumbnailPath);

            // The file is written before the UPDATE, so it stays on disk even when no row matches.
            CommonMethods.SaveBytesToLocalFile(localPath, bytes);

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                command.CommandText = @"
                                    UPDATE Corrective_Actions_Pictures
                                    SET LocalImagePath = @localPath,
                                        DownloadRetryCount = 0,
                                        DownloadFailed = 0,
                                        DownloadLastError = NULL
                                    WHERE (car_pic_ID = @carPicId)
                                       OR (mcar_pic_ID = @mcarPicId)";

                command.Parameters.AddWithValue("@localPath", localPath);
                // A null car_pic_ID is bound as DBNull, and "= NULL" is never true in SQL, so in
                // that case the row is matched only by mcar_pic_ID.
                command.Parameters.AddWithValue("@carPicId", model.car_pic_ID.HasValue ? (object)model.car_pic_ID.Value : DBNull.Value);
                command.Parameters.AddWithValue("@mcarPicId", model.mcar_pic_ID);

                updated = command.ExecuteNonQuery();
            }

            // Zero updated rows is only logged. It is not treated as a failure, and the counters
            // below are still refreshed.
            if (updated <= 0)
            {
                CommonMethods.LogError(
                    "SaveCAImageToSqlite did not update any row. car_pic_ID=" +
                    (model.car_pic_ID.HasValue ? model.car_pic_ID.Value.ToString() : "null") +
                    ", mcar_pic_ID=" + model.mcar_pic_ID,
                    "InspectionItemImageLoader.SaveCAImageToSqlite",
                    false);
            }

            // After every saved image, recounts unsynced and total corrective actions and their
            // pictures, takes the count from GetDownLoadCAPicsCount, and hands all five values to
            // MainForm to update its sync label.
            int a = Corrective_Actions.GetCorActionsUnSyncCount();
            int b = Corrective_Actions.GetCorActionsCout();

            int c = Corrective_Actions_Pictures.GetCorActionsPicUnSyncCount();
            int d = Corrective_Actions_Pictures.GetCorActionsPicCout();

            int e1 = Inspection_Item_Pictures.GetDownLoadCAPicsCount();
            MainForm.SycnCorActionCountLabel(a, b, c, d, e1);
        }

        /// <summary>
        /// Same steps as SaveCAImageToSqlite, for an inspection-item picture matched by PictureId
        /// or mPictureId.
        /// </summary>
        private void SaveImageToSqlite(Inspection_Item_PicturesModel model, byte[] bytes)
        {
            int updated = 0;
            string localPath = CommonMethods.GetInspectionItemImageLocalPath(
                model.PictureId,
                model.mPictureId,
                !string.IsNullOrWhiteSpace(model.PicturePath)
                    ? model.PicturePath
                    : model.ThumbnailPath);

            CommonMethods.SaveBytesToLocalFile(localPath, bytes);

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                command.CommandText = @"
                                    UPDATE Inspection_Item_Pictures
                                    SET LocalImagePath = @localPath,
                                        DownloadRetryCount = 0,
                                        DownloadFailed = 0,
                                        DownloadLastError = NULL
                                    WHERE (PictureId = @pictureId)
                                       OR (mPictureId = @mPictureId)";

                command.Parameters.AddWithValue("@localPath", localPath);
                // A null PictureId binds as DBNull, which never equals anything in SQL, so the row
                // is then found only by mPictureId.
                command.Parameters.AddWithValue("@pictureId", model.PictureId.HasValue ? (object)model.PictureId.Value : DBNull.Value);
                command.Parameters.AddWithValue("@mPictureId", model.mPictureId);

                updated = command.ExecuteNonQuery();
            }

            if (updated <= 0)
            {
                CommonMethods.LogError(
                    "SaveImageToSqlite did not update any row. PictureId=" +
                    (model.PictureId.HasValue ? model.PictureId.Value.ToString() : "null") +
                    ", mPictureId=" + model.mPictureId,
                    "InspectionItemImageLoader.SaveImageToSqlite",
                    false);
            }

            // Recounts inspection items and their pictures, unsynced and total, plus the
            // downloaded-picture count, and passes them to MainForm's inspection-item sync label.
            int a = Inspection_Items.GetInspectionItemsUnSyncCount();
            int b = Inspection_Items.GetInspectionItemsCout();

            int c = Inspection_Item_Pictures.GetInspItemPicUnSyncCount();
            int d = Inspection_Item_Pictures.GetInspItemPicCount();

            int e1 = Inspection_Item_Pictures.GetDownLoadItemPicCount();
            MainForm.SycnInspItemCountLabel(a, b, c, d, e1);
        }

        /// <summary>
        /// Records one failed attempt on the matching row. The retry count goes up by one (a null
        /// count counts as 0), the error text is stored, and DownloadFailed becomes 1 once the new
        /// count reaches 3.
        /// </summary>
        private void MarkItemImageDownloadFailure(Inspection_Item_PicturesModel model, string errorMessage)
        {
            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                // SQL evaluates every SET expression against the row's old values, so the CASE
                // sees the count before the update. For example, a count of 2 becomes 3 with
                // DownloadFailed 1, while a count of 1 becomes 2 with DownloadFailed 0.
                command.CommandText = @"
                    UPDATE Inspection_Item_Pictures
                    SET DownloadRetryCount = COALESCE(DownloadRetryCount, 0) + 1,
                        DownloadLastError = @err,
                        DownloadFailed = CASE WHEN COALESCE(DownloadRetryCount, 0) + 1 >= 3 THEN 1 ELSE 0 END
                    WHERE (PictureId = @pictureId)
                       OR (mPictureId = @mPictureId)";

                command.Parameters.AddWithValue("@err", errorMessage);
                command.Parameters.AddWithValue("@pictureId", model.PictureId.HasValue ? (object)model.PictureId.Value : DBNull.Value);
                command.Parameters.AddWithValue("@mPictureId", model.mPictureId);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same counting as MarkItemImageDownloadFailure, applied to the
        /// Corrective_Actions_Pictures row matched by car_pic_ID or mcar_pic_ID.
        /// </summary>
        private void MarkCAImageDownloadFailure(Corrective_Actions_PicturesModel model, string errorMessage)
        {
            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                command.CommandText = @"
                    UPDATE Corrective_Actions_Pictures
                    SET DownloadRetryCount = COALESCE(DownloadRetryCount, 0) + 1,
                        DownloadLastError = @err,
                        DownloadFailed = CASE WHEN COALESCE(DownloadRetryCount, 0) + 1 >= 3 THEN 1 ELSE 0 END
                    WHERE (car_pic_ID = @carPicId)
                       OR (mcar_pic_ID = @mcarPicId)";

                command.Parameters.AddWithValue("@err", errorMessage);
                command.Parameters.AddWithValue("@carPicId", model.car_pic_ID.HasValue ? (object)model.car_pic_ID.Value : DBNull.Value);
                command.Parameters.AddWithValue("@mcarPicId", model.mcar_pic_ID);
                command.ExecuteNonQuery();
            }
        }
    }
}
