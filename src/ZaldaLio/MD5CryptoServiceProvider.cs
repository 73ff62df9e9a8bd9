/*
 * Makes the MD5 base type constructible through a parameterless subclass that adds nothing.
 */
using UnityEngine;

namespace ZaldaLio
{
	public class MD5CryptoServiceProvider : MD5
	{
		
		public MD5CryptoServiceProvider():base()
	    {
	      
	    }
	}
}
