/*
 * Reads a stream holding one serialized list into a List<T>, using either the JSON or the XML data
 * contract serializer, which each call builds anew.
 */
using System.Collections.Generic;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using UplinkScoreService.Data;

namespace UplinkScoreService.Client
{ 
	public static class ScoreDeserializer
	{
		public static List<T> DeserializeJSONStream<T>(Stream stream)
		{
			DataContractJsonSerializer jsonSerializer = 
				new DataContractJsonSerializer(typeof(List<T>));
			
			// The cast assumes the payload's root is a list of T; a mismatched root makes
			// ReadObject throw.
			List<T> scores = 
				(List<T>)jsonSerializer.ReadObject(stream);

			return scores;
		}

		public static List<T> DeserializeXmlStream<T>(Stream stream)
		{
			DataContractSerializer xmlSerializer = 
				new DataContractSerializer(typeof(List<T>));

			List<T> scores = 
				(List<T>)xmlSerializer.ReadObject(stream);

			return scores;
		}
	}
}
