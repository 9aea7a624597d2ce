/*
 * Collects error strings for a reply. Success is true only while Errors is empty, so callers mark
 * a failure with AddError. ErrorMessage plays no part in Success.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxsaVo.Model
{
    public class BaseResponse
    {
        public BaseResponse()
        {
            // Errors starts as an empty list, so a new response reports Success until an error is
            // added.
            Errors = new List<string>();
        }

        public void AddError(string error)
        {
            Errors.Add(error);
        }
        public int Id { get; set; }
        public string ErrorMessage { get; set; }
        public bool Success => !Errors.Any();
        public List<string> Errors { get; set; }
    }
}
