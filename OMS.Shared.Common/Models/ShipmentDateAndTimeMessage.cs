/*
 * Prefix and suffix text that ToString writes as JSON and Deserialize reads back into this
 * instance.
 */
using Newtonsoft.Json;

namespace OMS.Shared.Common.Models
{
	public class ShipmentDateAndTimeMessage
	{
		public string Sufix { get; set; }
		
		public string Prefix { get; set; }

		public override string ToString() => JsonConvert.SerializeObject(this);

		public void Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			
			// JSON null changes nothing, and text that fails to parse becomes the whole suffix
			// with Prefix left as it was.
			try
			{
				var messageModel = JsonConvert.DeserializeObject<ShipmentDateAndTimeMessage>(json);
				if (messageModel != null)
				{
					this.Sufix = messageModel.Sufix;
					this.Prefix = messageModel.Prefix;
				}
			}
			catch
			{
				this.Sufix = json;
			}
		}
	}
}
