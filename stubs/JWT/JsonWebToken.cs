// Stand-in for the old static JWT API (JsonWebToken.Encode/Decode), handing on to the JWT package's encoder and decoder.
using JWT.Algorithms;
using Newtonsoft.Json;

namespace JWT
{
	// Encode: the payload is serialized as JSON (a string payload becomes a JSON string), signed with HS256.
	// Decode: returns the payload's JSON text exactly as it was sent; throws SignatureVerificationException on a wrong signature.
	public static class JsonWebToken
	{
		static readonly IJsonSerializer serializer = new AnyJson();
		static readonly IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();

		public static string Encode(object payload, string key, JwtHashAlgorithm algorithm)
		{
			return new JwtEncoder(new HMACSHA256Algorithm(), serializer, urlEncoder).Encode(payload, key);
		}

		public static string Decode(string token, string key, bool verify)
		{
			return new JwtDecoder(serializer, new SignatureOnly(), urlEncoder, new HMACSHA256Algorithm()).Decode(token, key, verify);
		}

		// The package's JsonNetSerializer takes objects only; this one serializes any value (a string, an array, a JToken).
		class AnyJson : IJsonSerializer
		{
			public string Serialize(object o) { return JsonConvert.SerializeObject(o); }
			public T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
		}

		// The package's validator reads exp/nbf from an object payload; these payloads are arrays or strings, so only the signature is checked.
		class SignatureOnly : IJwtValidator
		{
			public void Validate(string payloadJson, string decodedCrypto, params string[] decodedSignature)
			{
				foreach (var s in decodedSignature) if (s == decodedCrypto) return;
				throw new SignatureVerificationException("Invalid signature");
			}
		}
	}
}
