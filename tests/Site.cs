using System.Diagnostics;
using Xunit;

// Starts the site with the README's start command on a new database, once for all the tests.
public sealed class Site : IDisposable
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    public static readonly string Database = Path.Combine(Root, "src/App_Data/Site.db");
    readonly Process start;

    public Site()
    {
        File.Delete(Database);
        start = Process.Start(new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = Root });
        var client = new HttpClient();
        for (var until = DateTime.Now.AddMinutes(5); DateTime.Now < until && !start.HasExited; Thread.Sleep(1000))
        {
            try
            {
                if (client.GetAsync(Browser.Address + "Login.aspx").Result.IsSuccessStatusCode) return;
            }
            catch (AggregateException)
            {
                // not serving yet
            }
        }
        Dispose();
        throw new InvalidOperationException("start.sh did not serve Login.aspx");
    }

    // Runs SQL on the site's database, as an administrator of the server would.
    public static void Sql(string sql) => Process.Start("sqlite3", new[] { Database, sql }).WaitForExit();

    public void Dispose() => start.Kill(true);
}

[CollectionDefinition("Site")]
public class SiteCollection : ICollectionFixture<Site>
{
}
