// Stand-in for the festival's content service: GET /{view}/api/v2/?_format=json answers the JSON
// array of that view's nodes from content.json in the content root, read on each request so that
// an edit shows on the next refresh. Start it with --urls http://127.0.0.1:PORT.
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var app = WebApplication.Create(args);
var contentFile = Path.Combine(app.Environment.ContentRootPath, "content.json");

app.MapGet("/{view}/api/v2/", (string view) =>
{
    var nodes = JsonNode.Parse(File.ReadAllText(contentFile))?[view];
    return nodes == null ? Results.NotFound() : Results.Content(nodes.ToJsonString(), "application/json");
});

app.Run();
