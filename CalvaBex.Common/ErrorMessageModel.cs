/*
 * Shape of an error reply. isError needs result to be exactly "error" (case-sensitive), and
 * isValid needs all three fields to be non-empty, whatever their values.
 */
using Newtonsoft.Json;

namespace CalvaBex.Common
{
	public class ErrorMessageModel
	{
		public string result
		{
			get;
			set;
		}

		public string error_code
		{
			get;
			set;
		}

		public string desc
		{
			get;
			set;
		}

		public bool isError()
		{
			if (!string.IsNullOrEmpty(this.result) && this.result == "error")
				return true;
			return false;
		}

		public bool isValid()
		{
			if (!string.IsNullOrEmpty(this.result) &&
				 !string.IsNullOrEmpty(this.error_code) &&
				 !string.IsNullOrEmpty(this.desc))
			{
				return true;
			}
			return false;
		}
	}
}
