/*
 * Converts a Unity Color to and from a JSON object that holds its four float channels under the
 * keys r, g, b and a.
 */
using Newtonsoft.Json;
using UnityEngine;
using System;

public class ColorJsonConverter : JsonConverter<Color>
{
    public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName("r");
        writer.WriteValue(value.r);
        writer.WritePropertyName("g");
        writer.WriteValue(value.g);
        writer.WritePropertyName("b");
        writer.WriteValue(value.b);
        writer.WritePropertyName("a");
        writer.WriteValue(value.a);
        writer.WriteEndObject();
    }

    public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Starts at all zeros, so a missing key leaves its channel at 0. For example,
        // {"r":1,"g":0.5} reads as (1, 0.5, 0, 0), which is fully transparent.
        var color = new Color();

        while (reader.Read())
        {
            if (reader.TokenType == JsonToken.EndObject)
            {
                return color;
            }

            // Each pass reads a property name and then advances one token to its value. Unknown
            // names are ignored.
            var propertyName = reader.Value.ToString();
            reader.Read();

            switch (propertyName)
            {
                case "r":
                    // Convert.ToSingle accepts both integer and floating JSON numbers, so 1 and
                    // 1.0 give the same channel value.
                    color.r = Convert.ToSingle(reader.Value);
                    break;
                case "g":
                    color.g = Convert.ToSingle(reader.Value);
                    break;
                case "b":
                    color.b = Convert.ToSingle(reader.Value);
                    break;
                case "a":
                    color.a = Convert.ToSingle(reader.Value);
                    break;
            }
        }

        return color;
    }
}
