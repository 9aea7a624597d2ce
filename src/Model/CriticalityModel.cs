/*
 * Newtonsoft.Json attributes fix the JSON names of criticality entries in a list reply.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxsaVo.Model
{
    public class CriticalityListResponse : BaseListResponse
    {
        public List<CriticalityModel> CriticalityList { get; set; }
    }
    public class CriticalityModel
    {
        [JsonProperty("CriticalityId")]
        public int CriticalityId { get; set; }


        [JsonProperty("CriticalityName")]
        public string CriticalityName { get; set; }    
        
        /// <summary>
        /// Written and read under the JSON name ColorHexCode, so that key maps onto ColorCode.
        /// </summary>
        [JsonProperty("ColorHexCode")]
        public string ColorCode { get; set; }
        
    }
}
