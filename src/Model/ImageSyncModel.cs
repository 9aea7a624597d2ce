using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxsaVo.Model
{
    /// <summary>
    /// One image in transfer; the Is... flags mark what the image belongs to and where it is saved.
    /// </summary>
    public class ImageModel
    {
        #region General Information

        /// <summary>
        /// System generated internal reference for circulation
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Image System Filename
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Format of image (base64)
        /// </summary>
        public string ImageBase64 { get; set; }

        /// <summary>
        /// Check for current image upload
        /// Send true if current image is uploaded for inspection item
        /// </summary>
        public bool IsInspectionItemImage { get; set; } = false;

        /// <summary>
        /// Check for current image upload
        /// Send true if current image is uploaded for corrective actions
        /// </summary>
        public bool IsCorrectiveActionImage { get; set; } = false;
        
        /// <summary>
        /// Check for current image upload
        /// Send true if current image is uploaded for Org Settings
        /// </summary>
        public bool IsOrgSettingImage { get; set; } = false;


        /// <summary>
        /// Check for current image upload
        /// Send true if current image is uploaded for Close Corrective Action
        /// </summary>
        public bool IsCloseCorrectiveActionImage { get; set; } = false;

        /// <summary>
        /// For JOB INFO files used to determine save path and folder assignment
        /// </summary>
        public bool IsJobInfoFile { get; set; } = false;

        /// <summary>
        /// For Inspector Signature Image - used to determine save path and folder assignment
        /// </summary>
        public bool IsInspectorSignature { get; set; } = false;

        /// <summary>
        /// For Client Checklist Image - used to determine save path and folder assignment
        /// </summary>
        public bool IsClientChecklistImage { get; set; } = false;


        #endregion

        #region Inspection Item Image


        /// <summary>
        /// Item Id if item image is send.
        /// </summary>
        public int ItemId { get; set; } = 0;


        #endregion

        /// <summary>
        /// Url for existing image path
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Thumbnail Url for existing image path
        /// </summary>
        public string ThumbnailURL { get; set; }
        /// <summary>
        /// Thumbnail Image Base64
        /// </summary>
        public string thumbnailBase64 { get; set; }
        /// <summary>
        /// Thumbnail Image Byte
        /// </summary>
        public byte[] thumbnailByte { get; set; }
        /// <summary>
        /// CloseCAction Image Byte
        /// </summary>
        public byte[] CloseCActionThumbByte { get; set; }

        /// <summary>
        /// Per-image error text, kept apart from the session-level error lists.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Sub folder of the image path
        /// </summary>
        public string SubFolder { get; set; }

        /// <summary>
        /// Check for current image upload
        /// Send true if current image is uploaded as Inspector Certificate
        /// </summary>
        public bool IsInspectorCertificate { get; set; } = false;

    }

    /// <summary>
    /// Result model for comprehensive image sync operations.
    /// Contains detailed information about success/failure counts and error categorization.
    /// </summary>
    public class ImageSyncSessionResultModel
    {
        #region Properties

        /// <summary>
        /// Total number of images in the sync session
        /// </summary>
        public int TotalImages { get; set; }

        /// <summary>
        /// Total number of items that had images
        /// </summary>
        public int TotalItems { get; set; }

        /// <summary>
        /// Count of successfully uploaded images
        /// </summary>
        public int SuccessCount { get; set; }

        /// <summary>
        /// Count of failed images
        /// </summary>
        public int FailedCount { get; set; }

        /// <summary>
        /// Count of images that succeeded after retry
        /// </summary>
        public int RetrySuccessCount { get; set; }

        /// <summary>
        /// Categorized errors encountered during sync (for backward compatibility)
        /// </summary>
        public List<ConnectionIssueType> Errors { get; set; } = new List<ConnectionIssueType>();

        /// <summary>
        /// Detailed error information with per-error messages (maps 1:1 with Errors list)
        /// </summary>
        public List<SyncErrorInfo> ErrorDetails { get; set; } = new List<SyncErrorInfo>();

        /// <summary>
        /// Message of the local error matching the most common error type
        /// </summary>
        public string LocalErrorMessage =>
            LocalErrors.FirstOrDefault(x => x.ErrorType == DominantError)?.ErrorMessage ?? string.Empty;

        #endregion

        #region Computed Properties

        /// <summary>
        /// Returns true if there were any failures during sync
        /// </summary>
        public bool HasFailures => FailedCount > 0;

        /// <summary>
        /// Returns true if all images were successfully synced
        /// </summary>
        public bool IsFullSuccess => FailedCount == 0;

        /// <summary>
        /// Returns true if some images succeeded and some failed
        /// </summary>
        public bool IsPartialSuccess => SuccessCount > 0 && FailedCount > 0;

        /// <summary>
        /// Returns true if all images failed to sync
        /// </summary>
        public bool IsFullFailure => SuccessCount == 0 && FailedCount > 0;

        /// <summary>
        /// Returns the most common error type (if any errors exist)
        /// </summary>
        public ConnectionIssueType DominantError
        {
            // Picks the error type that occurs most often; ties go to the group seen first, and an
            // empty list gives default(ConnectionIssueType).
            get
            {
                // Example: Errors [A, B, B] groups to B:2 and A:1, so the result is B.
                return Errors.GroupBy(e => e)
                    .OrderByDescending(g => g.Count())
                    .Select(g => g.Key)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the dominant error message from ErrorDetails (most common error type).
        /// Useful for debugging or showing detailed error info in UI.
        /// </summary>
        public string DominantErrorMessage =>
            ErrorDetails.FirstOrDefault(x => x.ErrorType == DominantError)?.ErrorMessage ?? string.Empty;

        /// <summary>
        /// Local errors with detailed messages
        /// </summary>
        public List<SyncErrorInfo> LocalErrors { get; set; } = new List<SyncErrorInfo>();

        #endregion
    }

    /// <summary>
    /// Detailed error information for logging and debugging.
    /// Stores the exception message for each failure.
    /// </summary>
    public class SyncErrorInfo
    {
        /// <summary>
        /// The classified error type
        /// </summary>
        public ConnectionIssueType ErrorType { get; set; }

        /// <summary>
        /// The actual exception/error message for debugging
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
