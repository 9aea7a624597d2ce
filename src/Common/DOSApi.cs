using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;

namespace IxsaVo.Common
{
    /// <summary>
    /// Calls the web API at http://{Server}:{Port}/ from the server setting. GET parameters go in
    /// the query string, a POST body goes as JSON, and the reply is read with Newtonsoft. A failed
    /// call is logged and gives default(T).
    /// </summary>
    public static class DOSApi
    {
        public static T Execute<T>(string resource, Method method, string body, Dictionary<string, object> parameters = null)
        {
            var settings = CommonMethods.GetAppSettings();
            var client = new RestClient("http://" + settings.Server + ":" + settings.Port + "/");
            var request = new RestRequest(resource, method) { Timeout = 600000 };
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                    request.AddParameter(parameter.Key, parameter.Value, ParameterType.QueryString);
            }
            if (method != Method.GET && !string.IsNullOrEmpty(body))
                request.AddParameter("application/json", body, ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful || string.IsNullOrWhiteSpace(response.Content))
            {
                CommonMethods.LogError(resource + ": " + (response.ErrorMessage ?? ((int)response.StatusCode + " " + response.StatusDescription)), "DOSApi.Execute", false);
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(response.Content);
        }
    }
}
