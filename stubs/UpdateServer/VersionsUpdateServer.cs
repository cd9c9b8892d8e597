// Stand-in for the vendor's update-check server: answers GET .../update/check?appId=&version= on a
// loopback port from a versions file of its own (one release a line: appId, version, release date,
// download address, description, tab-separated). When the file holds a later version of the app,
// the answer names it in upgradeEdition with the notes of every later release; else it has none.
using Stubs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UpdateServer
{
    public class VersionsUpdateServer : LoopbackHttpServer
    {
        private readonly string versionsFile;

        public VersionsUpdateServer(string versionsFile)
        {
            this.versionsFile = versionsFile;
        }

        protected override void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "GET" || !context.Request.Url.AbsolutePath.EndsWith("/update/check"))
            {
                context.Response.StatusCode = 404;
                return;
            }
            string app = context.Request.QueryString["appId"];
            Version current = Version.Parse(context.Request.QueryString["version"]);
            List<string[]> later = File.ReadAllLines(versionsFile)
                .Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split('\t'))
                .Where(r => r[0] == app && Version.Parse(r[1]) > current)
                .OrderByDescending(r => Version.Parse(r[1])).ToList();

            StringBuilder json = new StringBuilder("{");
            Field(json, "app", app).Append(',');
            Field(json, "edition", current.ToString()).Append(',');
            Field(json, "editionText", current.ToString());
            if (later.Count > 0)
            {
                string[] latest = later[0];
                json.Append(',');
                Field(json, "upgradeEdition", latest[1]).Append(',');
                Field(json, "header", "Version " + latest[1]).Append(',');
                Field(json, "downloadurl", latest[3]).Append(',');
                Field(json, "description", latest[4]).Append(',');
                Field(json, "critical", "false").Append(',');
                Field(json, "silent", "false").Append(',');
                Field(json, "reboot", "false").Append(",\"releaseNotes\":[");
                for (int i = 0; i < later.Count; i++)
                {
                    json.Append(i == 0 ? "{" : ",{");
                    Field(json, "edition", later[i][1]).Append(',');
                    Field(json, "editionText", later[i][1]).Append(',');
                    Field(json, "header", "Version " + later[i][1]).Append(',');
                    Field(json, "description", later[i][4]).Append(',');
                    Field(json, "critical", "false").Append(',');
                    Field(json, "silent", "false").Append(',');
                    Field(json, "releaseDate", later[i][2]).Append('}');
                }
                json.Append(']');
            }
            json.Append('}');

            Reply(context.Response, "application/json", Encoding.UTF8.GetBytes(json.ToString()));
        }

        private static StringBuilder Field(StringBuilder json, string name, string value)
        {
            json.Append('"').Append(name).Append("\":\"");
            foreach (char c in value)
                if (c == '"' || c == '\\') json.Append('\\').Append(c);
                else if (c < ' ') json.Append("\\u").Append(((int)c).ToString("x4"));
                else json.Append(c);
            return json.Append('"');
        }
    }
}
