using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using System.Data.SqlClient;

namespace ClientDB
{
    class Program
    {
        /// <summary>
        /// Read once, when the class is first used, from the connection string named "DB"; if that
        /// entry is missing, the program fails before Main's loop starts.
        /// </summary>
        private static string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["DB"].ConnectionString;
        /// <summary>
        /// One connection is opened before the loop, shared by every command, and closed only by
        /// the exit command.
        /// </summary>
        private static SqlConnection SqlConnection = null;

        static void Main(string[] args)
        {
            // Путь к файлу Excel
            string filePath = System.Configuration.ConfigurationManager.AppSettings["TemplatePath"] ?? @"C:\Users\User\source\repos\ClientDB\Template\example.xlsx";

            // Инициализируем приложение Excel
            Application excel = new Application();
            // The workbook stays open for the whole session, so that fsearch can fill it in later;
            // it is closed either on exit or right after the first successful fsearch.
            Workbook workbook = excel.Workbooks.Open(filePath); // Замените на путь к вашему файлу
            // Interop sheet indexes are 1-based, so 1 picks the first sheet.
            Worksheet sheet = workbook.Sheets[1]; // Выбираем первый лист
            var range = sheet.UsedRange; // Получаем используемый диапазон

            Console.WriteLine("Выход                - e");
            Console.WriteLine("Очистка              - c");
            Console.WriteLine("Вывод данных таблицы - SELECT * FROM [Clients]");
            Console.WriteLine("Поиск                - search  <Id>");
            Console.WriteLine("Запись в файл        - fsearch <Id>");
            SqlConnection = new SqlConnection(ConnectionString);
            SqlConnection.Open();
            // Declared outside the loop so that the exit branch can still close the last reader;
            // each query assigns a new one.
            SqlDataReader dataReader = null;

            string command = string.Empty;
            string output = string.Empty;
            // These six variables hold the last client row that was read and keep their values
            // across loop passes, which is what fsearch writes to the sheet.
            int Id = 0;
            string Name = string.Empty;
            DateTime BirthDate = default;
            string PhoneNumber = string.Empty;
            string Address = string.Empty;
            string SocialNumber = string.Empty;

            // The loop ends only through the break in the exit branch.
            while (true)
            {
                // Errors that no inner handler catches are printed here, and the prompt is shown
                // again: select failures, or search with no Id, where arrCommand[1] throws before
                // the inner try.
                try
                {
                    Console.Write(">>> ");
                    // The end of the input counts as the exit command.
                    command = Console.ReadLine() ?? "e";

                    // The input is lowered before the check, so "E" exits as well.
                    if (command.ToLower().Equals("e"))
                    {
                        if (SqlConnection.State == System.Data.ConnectionState.Open)
                        {
                            SqlConnection.Close();
                        }

                        if (dataReader != null)
                        {
                            dataReader.Close();
                        }

                        // A workbook that no fsearch has saved is closed unchanged, and Excel quits.
                        if (excel != null)
                        {
                            workbook.Close(false);
                            excel.Quit();
                        }

                        break;
                    }

                    // Reprints the same menu as at startup after clearing the screen.
                    if (command.ToLower().Equals("c"))
                    {
                        Console.Clear();
                        Console.WriteLine("Выход                - e");
                        Console.WriteLine("Очистка              - c");
                        Console.WriteLine("Вывод данных таблицы - SELECT * FROM [Clients]");
                        Console.WriteLine("Поиск                - search  <Id>");
                        Console.WriteLine("Запись в файл        - fsearch <Id>");
                        continue;
                    }
              

                    SqlCommand sqlCommand = null;
                    // Empty items are dropped, so the Id may follow one or, as in the menu's
                    // "search  <Id>", two spaces.
                    string[] arrCommand = command.ToLower().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // Only the first word is checked: any input starting with "select" runs the
                    // fixed query below, whatever else was typed; an empty line has none.
                    switch (arrCommand.FirstOrDefault())
                    {
                        case "select":
                            // The reader runs on the shared connection, which allows only one open
                            // reader at a time unless multiple active result sets are enabled, so
                            // it is closed before the next command.
                            sqlCommand = new SqlCommand("SELECT * FROM [Clients]", SqlConnection);
                            dataReader = sqlCommand.ExecuteReader();

                            while (dataReader.Read())
                            {
                                // Columns are read by name in a fixed order; a database NULL
                                // prints as an empty field.
                                Console.WriteLine(string.Format("{0} {1} {2} {3} {4} {5}",
                                    dataReader["Id"],
                                    dataReader["Name"],
                                    dataReader["BirthDate"],
                                    dataReader["PhoneNumber"],
                                    dataReader["Address"],
                                    dataReader["SocialNumber"]
                                    ));
                                Console.WriteLine(new string('-', 30));
                            }

                            if (dataReader != null)
                            {
                                dataReader.Close();
                            }

                            break;
                        case "search":
                        case "fsearch":
                            // Both search forms run the same parameterized query; they differ only
                            // at the check on the first letter further down.
                            sqlCommand = new SqlCommand("SELECT * FROM [Clients] Where Id = @Id", SqlConnection);
                            // The Id is passed as the lowered text of the second word, and any
                            // later words are ignored; SQL Server converts it to the column's
                            // type, so non-numeric text fails in ExecuteReader and is reported by
                            // the inner catch.
                            sqlCommand.Parameters.AddWithValue("@Id", arrCommand[1]);

                            try
                            {
                                dataReader = sqlCommand.ExecuteReader();

                                while (dataReader.Read())
                                {
                                    // Rows pile up in output, which is emptied at the end of each
                                    // loop pass, so one search never shows an earlier one's rows.
                                    output +=
                                     $"{dataReader["Id"]} " +
                                     $"{dataReader["Name"]} " +
                                     $"{dataReader["BirthDate"]} " +
                                     $"{dataReader["PhoneNumber"]} " +
                                     $"{dataReader["Address"]} " +
                                     $"{dataReader["SocialNumber"]} \n";
                                    output += new string('-', 30);

                                    // The fields keep their values between searches: if no row
                                    // matches, they still hold the previous client, so fsearch
                                    // writes only when a row was read.
                                    Id = Convert.ToInt32($"{dataReader["Id"]}");
                                    Name = $"{dataReader["Name"]}";
                                    // BirthDate goes through a string and back using the current
                                    // culture; a NULL value gives an empty string, which
                                    // Convert.ToDateTime rejects, and the inner catch reports it.
                                    BirthDate = Convert.ToDateTime($"{dataReader["BirthDate"]}");
                                    PhoneNumber = $"{dataReader["PhoneNumber"]}";
                                    Address = $"{dataReader["Address"]}";
                                    SocialNumber = $"{dataReader["SocialNumber"]}";
                                }

                                Console.WriteLine(output);

                                // The first letter tells the two commands apart: "fsearch" starts
                                // with 'f' and "search" with 's'.
                                if (arrCommand[0][0] == 'f' && output.Length > 0)
                                {
                                    // Записываем данные в ячейки
                                    sheet.Cells[3, 2].Value = Id;//Id
                                    sheet.Cells[4, 2].Value = Name;//Name
                                    sheet.Cells[5, 2].Value = BirthDate;//BirthDate
                                    sheet.Cells[6, 2].Value = PhoneNumber;//PhoneNumber
                                    sheet.Cells[7, 2].Value = Address;//Address
                                    sheet.Cells[8, 2].Value = SocialNumber;//SocialNumber

                                    sheet.Cells[4, 4].Value = Id;//Id
                                    sheet.Cells[4, 5].Value = Name;//Name
                                    sheet.Cells[4, 6].Value = BirthDate;//BirthDate
                                    sheet.Cells[4, 7].Value = PhoneNumber;//PhoneNumber
                                    sheet.Cells[4, 8].Value = Address;//Address
                                    sheet.Cells[4, 9].Value = SocialNumber;//SocialNumber

                                    // Сохраняем изменения и закрываем Excel
                                    workbook.Save();
                                    workbook.Close(true);
                                    excel.Quit();
                                    excel = null;
                                    workbook = null;
                                    sheet = null;
                                }
                            }
                            catch (System.Exception e)
                            {
                                Console.WriteLine("Ошибка: " + e.Message);
                            }
                            finally
                            {
                                // The reader is closed whether or not the query or the sheet
                                // writing failed, which frees the connection for the next command.
                                if (dataReader != null)
                                {
                                    dataReader.Close();
                                }

                            }
                            break;
                        // This also covers an empty line, where FirstOrDefault returns null.
                        default:
                            Console.WriteLine("Не правильная команда");
                            break;
                    }
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("Ошибка: " + e.Message);
                }

                // Runs after every command except exit and clear, whose break and continue skip
                // it.
                output = string.Empty;
            }

            // Reached only after the exit command has closed the connection and Excel.
            Console.WriteLine("Для продолжения нажмите любую клавишу...");
            Console.ReadKey();
        }
    }
}
