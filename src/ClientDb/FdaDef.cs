/*
 * Data holder with an integer Id and a nullable IdFdaOptText reference.
 */
namespace ClientDb;

public partial class FdaDef
{
    public int Id { get; set; }

    public int? IdFdaOptText { get; set; }
}
