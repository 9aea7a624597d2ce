using System;

namespace IxsaVo.Model
{
    /// <summary>
    /// Plain text labels for job, rig, client and inspector.
    /// </summary>
    public class FetchDataDetails
    {
        

        public string job { get; set; }
        public string rig { get; set; }
        public string client { get; set; }
        public string inspector { get; set; }
        
    }

    /// <summary>
    /// Static state for the current fetch, shared by every caller; starting a new fetch overwrites
    /// the previous values.
    /// </summary>
    public class FetchDataParam
    {
        
        public static int rigId { get; set; }
        public static int jobNo { get; set; }
        public static int clientId { get; set; }
        public static int inspectorId { get; set; }

        // JSON 3.0: Session tracking
        public static int fetchSessionId { get; set; }
        /// <summary>
        /// Flags an unfinished fetch session that can be resumed.
        /// </summary>
        public static bool hasIncompleteFetchSession { get; set; }

        // JSON 3.0: Resume capability
        public static bool isResumeFetchRequested { get; set; }
        /// <summary>
        /// Page the resumed fetch continues from; only meaningful when isResumeFetchRequested is
        /// true.
        /// </summary>
        public static int resumeFromPage { get; set; }
    }

    /// <summary>
    /// JSON 3.0: Tracks the state of a fetch session for resume capability.
    /// </summary>
    public class FetchSessionInfo
    {
        /// <summary>
        /// SessionId identifies the saved fetch; RigId, JobNo and ClientId record what was being
        /// fetched.
        /// </summary>
        public int SessionId { get; set; }
        public int RigId { get; set; }
        public int JobNo { get; set; }
        public int ClientId { get; set; }

        // Status and Stage
        public string Status { get; set; } // InProgress, Completed, Failed
        /// <summary>
        /// Stage and Status are free strings, so a value spelled differently from those listed in
        /// the trailing comments will not match.
        /// </summary>
        public string Stage { get; set; } // RigWiseItems, Areas, Zones, Levels, Prompts, Pictures, Results, ImageSync

        // Progress tracking
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        /// <summary>
        /// Last page known to have been stored; a resume restarts after it, not from CurrentPage.
        /// </summary>
        public int LastSuccessfulPage { get; set; }

        // Error handling
        public string LastError { get; set; }
        /// <summary>
        /// Image download has its own started and completed flags apart from Status, so data and
        /// images can finish separately.
        /// </summary>
        public bool IsImageDownloadStarted { get; set; }
        public bool IsImageDownloadCompleted { get; set; }

        // Timestamps
        public string StartedOn { get; set; }
        /// <summary>
        /// Timestamps are held as strings, not DateTime, so their format is decided by the code
        /// that writes them.
        /// </summary>
        public string UpdatedOn { get; set; }
        public string CompletedOn { get; set; }
    }
}
