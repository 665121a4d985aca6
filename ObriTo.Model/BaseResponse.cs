using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ObriTo.Model
{
    //Class to hold response basics
    public class BaseResponse
    {
        /// <summary>
        /// The parameterless constructor is kept for JSON deserialization and for creating the
        /// object directly.
        /// </summary>
        public BaseResponse() { }

        //Property for Status
        [JsonProperty("status")]
        public string Status { get; set; }

        //Property for Code
        [JsonProperty("code")]
        public int Code { get; set; }

        //Check for the response status
        public bool IsSuccess()
        {
            //Check Ok status
            return (!string.IsNullOrEmpty(Status) && Status.ToLower() == "ok");
        }

        //Get Response as T type model, can be overriden by child classes
        public virtual T GetResponse<T>() where T : class, new()
        {
            // The base response has no message, so callers get an empty instance rather than null.
            return new T();
        }

        //Get Response as List of T type model, can be overriden by child classes
        public virtual IList<T> GetResponseList<T>() where T : class
        {
            // The base implementation always returns an empty list.
            return new List<T>();
        }

        //Override ToString method to log with details
        public override string ToString()
        {
            // Only the code and status are included, so the message body stays out of logs.
            return "Code : " + Code + ", Status : " + Status;
        }
    }
}
