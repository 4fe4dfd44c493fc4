using System;
using UnityEngine;

// A pseudo random function. This function will return a predictable series of 
// 'random' numbers given you call the Seed function to reset the sequence to a predictable state.
 class Rand
{
	public Rand( int seed )
	{
		// 98 slots with index 0 unused. The generator uses indices 1 to 97.
		u = new float[98];
		Seed( seed );
	}
	
	public float Random
	{
		get
		{
			// Subtraction modulo one: 0.2 - 0.7 = -0.5 becomes 0.5.
			float u97 = u[i97] - u[j97];
			if (u97 < 0) 
				u97++;
			u[i97] = u97;
			// Both lag indices count down from 97 and wrap back to 97 after 1.
			i97--;
			if (i97 == 0)
				i97 = 97;

			j97--;
			if (j97 == 0) 
				j97 = 97;
			// Second sequence. c, cd and cm are in units of 1/16777216.
			c -= cd;
			if (c < 0) 
				c += cm;
			u97 -= c;
			if (u97 < 0) 
				u97++;
			return u97;
		}
	}

	public float Range( float start, float end )
	{
		return Mathf.Lerp( start, end, Random );
	}

	public int Range( int start, int end )
	{
		// The cast truncates: a Random of 0.99 with Range(0, 10) gives 9.
		return (int)Mathf.Lerp( start, end, Random );
	}

	// This is the initialisation routine for the marsaglia generator
	private void rmarin( int ij, int kl )
	{ 
		int i,j,k,l,ii,jj,m;
		float s,t;

		// i and j land in 2..178, k in 1..178, l in 0..168.
		i = (ij / 177) % 177 + 2;
		j = (ij % 177)       + 2;
		k = (kl / 169) % 178 + 1;
		l = (kl % 169);

		for( ii = 1; ii <= 97; ii++ )
		{
			s = 0.0f;
			t = 0.5f;
			for( jj = 1; jj <= 24; jj++ )
			{
				m = (((i * j) % 179) * k) % 179;
				i = j; j = k; k = m;
				l = (53 * l+1) % 169;
				
				if ( (l * m % 64) >= 32 ) 
					s += t;
				t *= 0.5f;
			}

			u[ii] = s;
		}

		c = 362436.0f / 16777216.0f;
		cd = 7654321.0f / 16777216.0f;
		cm = 16777213.0f / 16777216.0f;
		i97 = 97;
		j97 = 33;
	}

	public void Seed( int nSeed )
	{
		// Transform this seed into a seed between 0 and 31328.
		int first = (Mathf.Abs( 97 * nSeed ) % 31329);


		// Second random number seed must be between 0 and 30081
		int second = (Mathf.Abs( 33 * nSeed ) % 30082);

		// The same seed always restarts the same sequence. Seed 1 gives first 97 and second 33.
		rmarin( first, second );
	}

    // The algorithm is a combination of a Fibonacci sequence (with lags of 97
    // and 33, and operation "subtraction plus one, modulo one") and an 
    // "arithmetic sequence" (using subtraction).

	private float[] u; 
	private float c, cd, cm;
	private int i97, j97;
};
