/*
 * Client records and a list reply holding them. ClientModel derives from BaseListResponse, so each
 * client also carries its own Errors, Success and TotalRecords. Audit users are stored both as id
 * strings and as name strings.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.Expando;

namespace IxsaVo.Model
{
    public class ClientModel : BaseListResponse
    {
        public int ClientID { get; set; }
        public string ClientName { get; set; }
        public string ClientAddress { get; set; }
        public string Location { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public System.DateTime ModifiedOn { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; } 
        public string CreatedByName { get; set; }       
        public string ModifiedByName { get; set; }       
    }
    public class ClientsListResponse : BaseListResponse
    {
        /// <summary>
        /// Public field set to an empty list, so callers can add clients straight away.
        /// </summary>
        public List<ClientModel> Clients = new List<ClientModel>();
    }
}
