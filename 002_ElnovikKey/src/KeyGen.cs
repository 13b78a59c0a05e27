/*
 * Checks a 24-character key against a numeric seed. The seed is spread into two XOR masks, and the
 * key's letters and digits are read as base-32 digits into two 60-bit numbers. Once unmasked, both
 * numbers must hold the same 30-bit value twice, so all four 30-bit halves match. The constructor
 * runs SetKeyGenerationSeed, and calling it again changes which keys pass.
 */
using System;
using System.Text;
namespace Elnovik.Key
{
    public class KeyGen
    {
        StringBuilder sb_charset = new StringBuilder();
        long key_salt1;
        long key_salt2_1;
        long key_salt2_2;
        long key_salt2;
        public KeyGen(long seed)
        {
            SetKeyGenerationSeed(seed);
        }
        public void SetKeyGenerationSeed(long seed)
        {
            key_salt1 = 11942517L;
            key_salt2_1 = 0;
            // The low 8 seed bits stay in place. The loop below copies seed bits 8 to 33 to the
            // even positions 8, 10, ... 58, so seed bit 9 lands at bit 10.
            key_salt2 = seed & 0xff;
            key_salt2_2 = 0;
            for (int i = 0; i < 13 * 2; i++)
                key_salt2 |= ((seed >> (i + 8 & 0x3f))
                                 & 0x00000001L) <<
                                     ((i << 1) + 8 & 0x3f);
            // Seed bits 34 to 63 go to the even positions 0 to 58 of the second mask, e.g. seed
            // bit 35 lands at bit 2.
            for (int i = 0; i < 15 * 2; i++)
                key_salt2_2 |= ((seed >> (i + 13 * 2 + 8 & 0x3f))
                                    & 0x00000001L) <<
                                     ((i << 1) & 0x3f);
        }
        public bool ValidateKey(string key)
        {
            // Clean up keychars
            int i, j;
            // Separators and other symbols are skipped, and letters or digits past the 24th are
            // ignored. A key with fewer than 24 leaves the remaining slots as '\0', which no later
            // step changes, so they count as digit value 0.
            char[] keychars = new char[12 * 2];
            for (
                 i = 0, j = 0;
                 i < key.Length && j < 12 * 2;
                 i++ )
            {
                char cc = key[i];
                if ((cc >= '0' && cc <= '9')
                || (cc >= 'a' && cc <= 'z')
                || (cc >= 'A' && cc <= 'Z'))
                    keychars[j++] = key[i];
            }
            // Uppercase
            for (i = 0; i < keychars.Length; i++)
                if (keychars[i] >= 'a' && keychars[i] <= 'z')
                    keychars[i] = (char)(keychars[i] + 'A' - 'a');
            // Canonicalize
            for (i = 0; i < keychars.Length; i++)
            {
                // Look-alike letters fold into digits, so I, L, O and S never reach the conversion
                // below, leaving a 32-symbol alphabet.
                if (keychars[i] == 'I') keychars[i] = '1';
                if (keychars[i] == 'L') keychars[i] = '1';
                if (keychars[i] == 'O') keychars[i] = '0';
                if (keychars[i] == 'S') keychars[i] = '5';
            }
            // Convert to integers
            for (i = 0; i < keychars.Length; i++)
            {
                // Each range maps onto consecutive values 0 to 31 that skip the folded letters,
                // e.g. 'Z' becomes 90 - (84 - 25) = 31. A converted value is below 'A', so later
                // tests in this pass leave it alone.
                if (keychars[i] >= '0' && keychars[i] <= '9')
                    keychars[i] -=  (char)('0' - '\x00');
                if (keychars[i] >= 'A' && keychars[i] <= 'H')
                    keychars[i] -= (char)('A' - '\x0A');
                if (keychars[i] >= 'J' && keychars[i] <= 'K')
                    keychars[i] -= (char)('J' -  '\x12');
                if (keychars[i] >= 'M' && keychars[i] <= 'N')
                    keychars[i] -= (char)('M' - '\x14');
                if (keychars[i] >= 'P' && keychars[i] <= 'R')
                    keychars[i] -= (char)('P' - '\x16');
                if (keychars[i] >= 'T' && keychars[i] <= 'Z')
                    keychars[i] -= (char)('T' - '\x19');
            }
            // Convert to long ints
            long lkey = 0;
            long lkey_2 = 0;
            long shift = 1;
            // Little-endian base 32: the first char has weight 1 and the next 32, so 'B' then '2'
            // give 11 + 2*32 = 75. Twelve 5-bit digits fill 60 bits.
            for (i = 0; i < 12; i++)
                    {
                         // Large Key
                        lkey += keychars[i] * shift;
                        shift = shift << 5;
                    }
            // The weight restarts at 1 so the second half of the key is read the same way into its
            // own number.
            shift = 1;
            for (i = 12; i < 12 * 2; i++)
                    {
                         // Large Key 2
                        lkey_2 += keychars[i] * shift;
                        shift = shift << 5;
                    }
            // De-Mangle Hashkey
            lkey = lkey ^ 620091383105803689L ^ key_salt2;
            lkey_2 = lkey_2 ^ 629553470856954837L ^ key_salt2_2;
            // Check for Key Validity
            long check1 = lkey & 0x3FFFFFFF;
            long check2 = (lkey & (0x3FFFFFFFL << 30)) >> 30;
            long check3 = lkey_2 & 0x3FFFFFFF;
            long check4 = (lkey_2 & (0x3FFFFFFFL << 30)) >> 30;
            if (check1 == check2 && check1 == check3 && check1 == check4)
                return true;
            return false;
        }
    }
}
