/*
 * Runs the ClientDB console program as a child `dotnet` process and checks what it prints and
 * writes. Each test instance gets its own temporary folder holding a SQLite database of two
 * clients and an Excel template. Run feeds typed commands on standard input and collects standard
 * output. Each input ends with "e", so every run must end on the key-press prompt.
 */
using System.Diagnostics;
using System.Reflection;
using ClosedXML.Excel;
using Microsoft.Data.Sqlite;
using Xunit;

namespace FmWeb.Tests;

/// <summary>
/// Runs the console program ClientDB as its user does, with its own App.config, in a folder that
/// holds data/Clients.db and data/Template/example.xlsx; the typed commands come on its input.
/// </summary>
public class ConsoleTests
{
    /// <summary>
    /// The program path comes from the assembly's metadata entry keyed "ClientDB". Single throws if
    /// the entry is absent or repeated, which fails every test in the class.
    /// </summary>
    private static readonly string Program = typeof(ConsoleTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "ClientDB").Value;

    /// <summary>
    /// xUnit builds a new instance per test, so each test gets a fresh folder with its own database
    /// and template.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "fmweb-tests", Guid.NewGuid().ToString("N"));

    private string Template => Path.Combine(folder, "data", "Template", "example.xlsx");

    public ConsoleTests()
    {
        // Creates data/Template, and data with it, before SQLite opens the file there. SQLite
        // creates the file but not its folder.
        Directory.CreateDirectory(Path.GetDirectoryName(Template));
        // Pooling=False makes disposing the connection really close the file, so the child process
        // finds the data written and unlocked.
        using (var db = new SqliteConnection($"Data Source={folder}/data/Clients.db;Pooling=False"))
        {
            db.Open();
            using var command = db.CreateCommand();
            command.CommandText = "CREATE TABLE Clients (Id INTEGER PRIMARY KEY, Name TEXT, BirthDate TEXT, PhoneNumber TEXT, Address TEXT, SocialNumber TEXT);"
                + "INSERT INTO Clients VALUES (1, 'Иван Петров', '1985-03-12', '+7 900 1', 'Москва', '111'), (2, 'Анна Смирнова', '1990-11-02', '+7 900 2', 'Казань', '222');";
            command.ExecuteNonQuery();
        }
        // A1 holds "Kunde" so the fsearch test can show that the program writes into this file
        // rather than replacing it.
        using var template = new XLWorkbook();
        template.AddWorksheet("Client").Cell(1, 1).Value = "Kunde";
        template.SaveAs(Template);
    }

    private string Run(string input)
    {
        // Sets the working directory to the test folder, so paths relative to the current
        // directory resolve to data/Clients.db and data/Template there.
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(Program);
        using var process = Process.Start(start);
        // Both output pipes are read before any input is written. Otherwise a full pipe could
        // block the child while the test waits on it.
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(input);
        // Closing input marks its end, so the program reads no further commands.
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(60000));
        // "e" waits for a key press, which a redirected input cannot give: the program ends there.
        Assert.EndsWith("Для продолжения нажмите любую клавишу...", output.Result.TrimEnd());
        return output.Result;
    }

    [Fact]
    public void Select_lists_every_client()
    {
        var output = Run("select\ne\n");
        Assert.Contains("1 Иван Петров 1985-03-12 +7 900 1 Москва 111\n" + new string('-', 30), output);
        Assert.Contains("2 Анна Смирнова 1990-11-02 +7 900 2 Казань 222\n", output);
    }

    [Fact]
    public void Search_shows_the_client_and_a_missing_id_gives_the_error_and_the_prompt_again()
    {
        // The bare "search" has no Id, which gives the array-index error. The assertion also shows
        // that the ">>> " prompt follows, so the loop carries on.
        var output = Run("search 2\nsearch\nsearch 99\ne\n");
        Assert.Contains(">>> 2 Анна Смирнова 1990-11-02 +7 900 2 Казань 222 \n", output);
        Assert.DoesNotContain("Иван", output);
        Assert.Contains(">>> Ошибка: Index was outside the bounds of the array.\n>>> ", output);
    }

    [Fact]
    public void Fsearch_writes_the_client_into_the_template_down_column_two_and_along_row_four()
    {
        // An Id without a row writes nothing, also after the search of another client.
        Run("search 1\nfsearch 99\ne\n");
        using (var unchanged = new XLWorkbook(Template))
        {
            Assert.True(unchanged.Worksheet(1).Cell(3, 2).IsEmpty());
        }

        var output = Run("fsearch 1\ne\n");
        Assert.Contains("1 Иван Петров", output);
        using var workbook = new XLWorkbook(Template);
        var sheet = workbook.Worksheet(1);
        // Id 1 is expected as a number. The TEXT birth date '1985-03-12' is expected to arrive as
        // a date cell.
        var expected = new XLCellValue[] { 1, "Иван Петров", new DateTime(1985, 3, 12), "+7 900 1", "Москва", "111" };
        // Checks rows 3 to 8 of column B, then row 4 from column D to I. Both runs hold the same
        // six values.
        Assert.Equal(expected, Enumerable.Range(0, 6).Select(i => sheet.Cell(3 + i, 2).Value));
        Assert.Equal(expected, Enumerable.Range(0, 6).Select(i => sheet.Cell(4, 4 + i).Value));
        Assert.Equal("Kunde", sheet.Cell(1, 1).GetString());
    }

    [Fact]
    public void Unknown_command_is_answered_and_c_prints_the_menu_again()
    {
        var output = Run("hello\nc\ne\n");
        Assert.Contains(">>> Не правильная команда\n", output);
        // Split yields one part more than there are matches. A count of 2 means the menu was
        // printed at start and again after "c".
        Assert.Equal(2, output.Split("Запись в файл        - fsearch <Id>").Length - 1);
    }
}
