/*
 * Masks a number with a random multiple of _simpleNumber and recovers it by remainder. Example
 * with 7: 3 + 7*20 is 143, and 143 % 7 is 3.
 */
using System;
using System.Text;

namespace Gartera.Algorithms
{
	public class CoderByModulo
	{
		private int _simpleNumber;

		public CoderByModulo(int __simpleNumber)
		{
			_simpleNumber = __simpleNumber;
		}

		public int Coder(int number)
		{
			int randomNumber = UnityEngine.Random.Range(11, 131);
			return number + _simpleNumber * randomNumber;
		}

		public int Decoder(int number)
		{
			return number % _simpleNumber;
		}
	}
}
