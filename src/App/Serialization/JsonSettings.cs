/*
 * Provides one shared JSON serializer configuration built on the web defaults.
 */
using System.Text.Json;


namespace App.Serialization;

internal static class JsonSettings
{
  /// <summary>
  /// Web defaults use camelCase names and case-insensitive property matching.
  /// </summary>
  internal static readonly JsonSerializerOptions SerializerOptions =
    new JsonSerializerOptions(JsonSerializerDefaults.Web);

  
  internal static int StaticInitState;
}
