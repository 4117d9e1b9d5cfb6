namespace NortaVio.DSS.Common.Utils.Security
{
    using NortaVio.DSS.Common.Utils;
    using System;
    using System.Security.Cryptography;
    
    public static class RandomGenerator
    {
        private static readonly string[] AlphabetArray = { 
                                                            "0123456789", 
                                                            "abcdefghijklmnopqrstuvwxyz",
                                                            "ABCDEFGHIJKLMNOPQRSTUVWXYZ", 
                                                            "*$-+?_&=!%{}/" 
                                                         };

        private static readonly RNGCryptoServiceProvider SecureSource = new RNGCryptoServiceProvider();
                                                         
        /// Return a random string.
        public static string Generate(int Length, ComplexityEnum Complexity)
        {
            if (Length <= 0)
                return  null;
                
            // Construct an array of arrays containing valid password characters.
            char[][] Alphabet = new char[(int)Complexity][];
            for (int i = 0; i < (int)Complexity; i++)
                Alphabet[i] = AlphabetArray[i].ToCharArray();

            // Construct an array of counters, one for each character set in use.
            int[] PoolLeft = new int[Alphabet.Length]; 
            for (int i = 0; i < PoolLeft.Length; i++)
                PoolLeft[i] = Alphabet[i].Length;
            
            // Construct an array giving the current set of character sets in use.
            int[] CsetSet = new int[Alphabet.Length];
            for (int i = 0; i < CsetSet.Length; i++)
                CsetSet[i] = i;
                
            // Define a cryptographically secure random number generator.
            Random rnd = new CryptoRandom();
            
            // Define an array to contain the new password.
            char[] NewPassword = new char[Length];
            
            // Track the total number of valid password characters.
            int TotalLeft = CsetSet.Length - 1;

            // Choose a password character.
            for (int i = 0; i < NewPassword.Length; i++)
            {
                // Select a random character set.
                int RndCset;
                if (TotalLeft == 0)
                    RndCset = 0;
                else
                    RndCset = rnd.Next(0, TotalLeft + 1);
                
                // Record the character set and determine the number of valid
                // password characters remaining.
                int cset = CsetSet[RndCset];
                int left = PoolLeft[cset] - 1;
                
                // Select a random character in the set.
                int RndByte;
                // left is the highest index still unused in this set. Each pick is swapped past
                // the limit, so characters do not repeat until the set is used up and refilled.
                if (left == 0)
                    RndByte = 0;
                else
                    RndByte = rnd.Next(0, left + 1);
                    
                NewPassword[i] = Alphabet[cset][RndByte];
                
                // Move the current character to the inner limit of the set so that
                // it cannot be selected again and decrement the count of valid
                // password characters remaining in the set.
                if (left == 0)
                    PoolLeft[cset] = Alphabet[cset].Length;
                else
                {
                    if (left != RndByte)
                    {
                        char tmp = Alphabet[cset][left];
                        Alphabet[cset][left] = Alphabet[cset][RndByte];
                        Alphabet[cset][RndByte] = tmp;
                    }
                    PoolLeft[cset]--;
                }
                
                // Move the current character set to the inner limit of the array so
                // that it cannot be selected again and decrement the count of valid
                // character sets remaining.
                if (TotalLeft == 0)
                    TotalLeft = CsetSet.Length - 1;
                else
                {
                    if (TotalLeft != RndCset)
                    {
                        int tmp = CsetSet[TotalLeft];
                        CsetSet[TotalLeft] = CsetSet[RndCset];
                        CsetSet[RndCset] = tmp;
                    }
                    TotalLeft--;
                }
            }
            
            // Return the password as a string.
            return new string(NewPassword);
        }

        public static string GenerateCaptcha(int Length)
        {
            // Whether ComplexityEnum.Fair includes letters depends on its value. The replacements
            // turn zeros and the letter o in either case into Q.
            return Generate(Length, ComplexityEnum.Fair).Replace('0', 'Q').Replace('o', 'Q').Replace('O', 'Q');
        }

        // Random number source backed by a cryptographic generator.
        private sealed class CryptoRandom : Random
        {
            public override int Next(int minValue, int maxValue)
            {
                // A degenerate or inverted range returns minValue without using any randomness.
                if (maxValue <= minValue)
                    return minValue;

                uint range = (uint)(maxValue - minValue);
                // Values at or above limit are drawn again, which removes modulo bias. For
                // example, with range 3, limit is 4294967295 - 0, so only the maximum value is
                // discarded.
                uint limit = uint.MaxValue - (uint.MaxValue % range);
                byte[] buffer = new byte[4];
                uint value;
                do
                {
                    // One RNG instance is shared statically, and the lock serializes calls from
                    // parallel generators.
                    lock (SecureSource)
                    {
                        SecureSource.GetBytes(buffer);
                    }
                    value = BitConverter.ToUInt32(buffer, 0);
                }
                while (value >= limit);

                return (int)(minValue + value % range);
            }
        }
    }
}
