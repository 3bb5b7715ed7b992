/// <summary>
/// The class map the CSV copy makes itself: for a type nobody mapped (CsvConfiguration.CreateMap)
/// and for the types on the way to a nested member (MemberMapper.MapMember).
/// </summary>
internal sealed class Accessor<T> : MemberMapper<T>
{
}
