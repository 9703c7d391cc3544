/*
 * Serializes RegisterAddress as an object whose Address is a 0x-prefixed hexadecimal string and
 * whose BitLocation is a number, and reads that shape back. Read ignores the property names: it
 * takes the first value as the hex Address and the second as BitLocation, so input must keep the
 * order that Write produces.
 */
using System.Text.Json.Serialization;
using Garretor.Comms;

namespace System.Text.Json.Converters {
    /// <summary>
    /// 16进制Json转换器
    /// </summary>
    public class JsonRegisterAddressConverter : JsonConverter<RegisterAddress> {
        /// <summary>
        /// address 格式
        /// </summary>
        public string Format { get; set; } = "X4";

        public JsonRegisterAddressConverter(string format = "X4") =>
            this.Format = format;

        public override RegisterAddress Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) {
            reader.Read();
            reader.Read();
            // Convert.ToInt32 with base 16 accepts the 0x prefix that Write adds, so 255 written
            // with X4 as 0x00FF reads back as 255.
            var address = Convert.ToInt32(reader.GetString(), 16);
            reader.Read();
            reader.Read();
            var bitLocation = reader.GetInt32();
            reader.Read();

            return new RegisterAddress {
                Address = address,
                BitLocation = bitLocation
            };
        }

        public override void Write(Utf8JsonWriter writer, RegisterAddress value, JsonSerializerOptions options) {
            writer.WriteStartObject();
            writer.WritePropertyName("Address");
            writer.WriteStringValue("0x" + value.Address.ToString(Format));
            writer.WritePropertyName("BitLocation");
            writer.WriteNumberValue(value.BitLocation);
            writer.WriteEndObject();
        }
    }
}
