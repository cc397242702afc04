// Stand-in for the licence server (the real one is not rebuilt here): a small HTTP program on 127.0.0.1
// that refuses every request. It holds no signing key and never answers VALID.
// Usage: dotnet run --project stubs/LicenceServer -- [port]   (default 5080)
using System;
using System.Net;
using System.Text;

public static class Program
{
	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : "5080";
		var listener = new HttpListener();
		listener.Prefixes.Add($"http://127.0.0.1:{port}/");
		listener.Start();
		Console.WriteLine($"Licence server stand-in listening on http://127.0.0.1:{port}/ (refuses every request)");

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string path = context.Request.Url.AbsolutePath;
			string code = path.EndsWith("licence/validate") ? "licence.invalid"
				: path.EndsWith("licence/revoke") ? "licence.notFound" : "resource.notFound";
			Console.WriteLine($"{context.Request.HttpMethod} {path} -> 403 {code}");

			byte[] body = Encoding.UTF8.GetBytes("{\"error\":{\"code\":\"" + code + "\",\"message\":\"This licence server stand-in refuses every request\"}}");
			context.Response.StatusCode = 403;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
