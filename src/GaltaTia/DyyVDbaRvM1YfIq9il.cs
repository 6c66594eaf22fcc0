namespace vJiGl01UUJfXfNWas3
{
	/// <summary>
	/// Stands where the program's hidden strings are looked up. It decodes nothing: each number
	/// gives the same neutral placeholder, "#" and the number.
	/// </summary>
	internal class DyyVDbaRvM1YfIq9il
	{
		internal static string KX0HrYNeb(int n)
		{
			return "#" + n;
		}
	}
}
