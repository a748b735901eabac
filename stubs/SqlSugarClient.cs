// Stand-in for the SqlSugar ORM's client class, which no package registry here serves.
// SqlSugarException only names this type in its constructors, so it has no members.
namespace SqlSugar
{
    public class SqlSugarClient
    {
    }
}
