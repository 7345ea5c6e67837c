/*
 * Read-only Json.NET converter that rebuilds a Xamarin.Forms Color from a JSON object with
 * separate R, G, B and A numbers. Writing is turned off, so serializing a Color falls back to the
 * serializer's default output.
 */
namespace Common.Infrastructure.Converters
{
	using System;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using Newtonsoft.Json.Linq;
	using Xamarin.Forms;

	public class ColorJsonCreationConverter : CustomCreationConverter<Color>
	{
		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		public override Color Create(Type objectType)
		{
			return new Color();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject jsonObject = JObject.Load(reader);
			// The channels are read as doubles and passed to FromRgba in R, G, B, A order.
			return Color.FromRgba(jsonObject["R"].Value<double>(), jsonObject["G"].Value<double>(), jsonObject["B"].Value<double>(), jsonObject["A"].Value<double>());
		}
	}
}
