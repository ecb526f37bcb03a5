/*
 * Move ignores IsOK and always returns 4, the sum of 1 and 3.
 */
namespace SOLLAVO.Core.BR
{
	public class Chess
	{
		public int Move(bool IsOK)
		{
			int valor = 1;
			int valor1 = 3;
			return valor +valor1;

		}
	}
}
