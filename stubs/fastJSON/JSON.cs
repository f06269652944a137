// Stand-in for the fastJSON library, which no registry here serves: the calls the game makes, handed to
// System.Text.Json. Public fields are included, members carrying an ignored attribute are left out, and a
// loaded list or dictionary replaces the one the constructor made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace fastJSON
{
	public class JSONParameters
	{
		public List<Type> IgnoreAttributes = new List<Type>();
		public bool SerializeNullValues = true;
	}

	public static class JSON
	{
		public static T ToObject<T>(string json, JSONParameters param)
		{
			return JsonSerializer.Deserialize<T>(json, Options(param));
		}

		public static string ToNiceJSON(object obj, JSONParameters param)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), Options(param));
		}

		private static JsonSerializerOptions Options(JSONParameters param)
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(info =>
			{
				foreach (var property in info.Properties.Where(p => p.AttributeProvider != null
					&& param.IgnoreAttributes.Any(a => p.AttributeProvider.IsDefined(a, true))).ToList())
					info.Properties.Remove(property);
			});
			return new JsonSerializerOptions
			{
				IncludeFields = true,
				WriteIndented = true,
				DefaultIgnoreCondition = param.SerializeNullValues ? JsonIgnoreCondition.Never : JsonIgnoreCondition.WhenWritingNull,
				TypeInfoResolver = resolver
			};
		}
	}
}
