// The Newtonsoft.Json package's namespaces, whose public types the JSON copy calls.
global using Newtonsoft.Json;
global using Newtonsoft.Json.Bson;
global using Newtonsoft.Json.Converters;
global using Newtonsoft.Json.Linq;
global using Newtonsoft.Json.Serialization;
