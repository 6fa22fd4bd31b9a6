/*
 * Write-only Json.NET converter for Vector3: it builds a JObject from the value, puts a "Keys"
 * array naming which of x, y and z it holds at the front, and writes that object; because reading
 * is disabled, deserialization does not use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
    public class Vector3Converter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var token = JToken.FromObject(value);

            if (token.Type != JTokenType.Object)
            {
                token.WriteTo(writer);
            }
            else
            {
                var theObject = (JObject) token;
                // Where keeps the object's own property order, so a value written as x, y, z gives
                // "Keys":["x","y","z"] ahead of those properties.
                IList<string> propertyNames = theObject.Properties().Select(p => p.Name).Where(p => p == "x" || p == "y" || p == "z").ToList();

                theObject.AddFirst(new JProperty("Keys", new JArray(propertyNames)));

                theObject.WriteTo(writer);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
        /// <summary>
        /// False tells Json.NET not to use this converter when reading, so ReadJson is not called
        /// for it.
        /// </summary>
        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector3);
        }
    }
}
