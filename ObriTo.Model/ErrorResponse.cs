using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObriTo.Model
{
    //Holds Wrror Response Object
    public class ErrorResponse : BaseResponse
    {
        //Property to hold error Count        
        [JsonProperty("errorsCount")]
        public int ErrorsCount { get; set; }

        //Property to hold List Of Error Details
        [JsonProperty("errors")]
        public List<ErrorDetail> Errors { get; set; }

        /// <summary>
        /// This returns only the first error's description. A null or empty list gives an empty
        /// string.
        /// </summary>
        public string GetErrorDescription()
        {
            if (Errors != null && Errors.Count > 0)
            {
                // If the first error has no description, the result can be null.
                return Errors.First().Description;
            }
            return string.Empty;
        }
    }

    //Holds error information
    public class ErrorDetail
    {
        //Property to hold error descriptiom
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
