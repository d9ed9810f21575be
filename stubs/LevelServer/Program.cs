// Stand-in for the game's level and upload server (levels.example and api.example; a game's
// server, not rebuilt): serves GET /ML/<file> from a folder, and stores the form field jsonData of
// a POST there as the next level file, 0<n>.json. A game reaches it through
// http_proxy=http://127.0.0.1:PORT.
//   mono stubs/LevelServer/bin/Debug/net48/LevelServer.exe FOLDER PORT
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

public static class LevelServer
{
    public static void Main(string[] args)
    {
        string folder = args[0];
        var listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + args[1] + "/");
        listener.Start();
        Console.WriteLine("Serving " + folder + " on port " + args[1]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Answer(context, folder);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    static void Answer(HttpListenerContext context, string folder)
    {
        HttpListenerRequest request = context.Request;
        Console.WriteLine(request.HttpMethod + " " + request.Url);
        byte[] body;
        if (request.HttpMethod == "POST")
        {
            string form = new StreamReader(request.InputStream).ReadToEnd();
            string json = HttpUtility.ParseQueryString(form)["jsonData"];
            int next = Directory.GetFiles(folder, "0*.json").Select(f => Path.GetFileNameWithoutExtension(f).Substring(1))
                .Select(n => { int i; return int.TryParse(n, out i) ? i : -1; }).DefaultIfEmpty(-1).Max() + 1;
            string file = "0" + next + ".json";
            File.WriteAllText(Path.Combine(folder, file), json);
            Console.WriteLine("Stored " + file + " (" + json.Length + " characters)");
            body = Encoding.UTF8.GetBytes(file);
        }
        else
        {
            string path = Path.Combine(folder, Path.GetFileName(request.Url.AbsolutePath));
            if (!request.Url.AbsolutePath.StartsWith("/ML/") || !File.Exists(path))
            {
                context.Response.StatusCode = 404;
                return;
            }
            body = File.ReadAllBytes(path);
        }
        context.Response.OutputStream.Write(body, 0, body.Length);
    }
}
