/*
 * Turns an integer index into a GDI+ image by looking up a Base64 string in a fixed table of 200
 * slots, decoding it to bytes and loading those bytes as a bitmap. The static constructor runs
 * first, calling RuntimeProtection.Guard.Initialize and allocating the empty table. Every GetIcon
 * call then goes through SetUpIcons, which refills all 200 slots from
 * StringProtection.StringTable.Decrypt before returning the requested one. The table and the last
 * built bitmap are static fields shared by all callers.
 */
namespace ASP
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Static class with no instance state. Both fields are shared by every caller, and each
    /// GetIcon call overwrites them.
    /// </summary>
    public static class CYIcons
    {
        /// <summary>
        /// Holds only the bitmap built by the most recent GetIcon call; each call replaces the
        /// reference. The same object is handed to the caller, so the caller owns its lifetime, not
        /// this field.
        /// </summary>
        private static Bitmap image;
        /// <summary>
        /// Fixed-size table of 200 strings, allocated once in the static constructor. The slots
        /// stay null until the first GetIcon call, because only SetUpIcons writes them.
        /// </summary>
        private static string[] strBase64;

        /// <summary>
        /// Valid indexes are 0 through 199. For any other value SetUpIcons throws
        /// IndexOutOfRangeException, but only after it has already filled all 200 slots. The chosen
        /// slot must hold Base64 text for valid image data, or the call throws.
        /// </summary>
        public static Image GetIcon(int Index)
        {
            // Runs inside out: SetUpIcons returns the string, Convert.FromBase64String turns it
            // into bytes (FormatException on malformed Base64), MemoryStream wraps those bytes,
            // and the Bitmap constructor parses them (ArgumentException if they are not a readable
            // image). The stream is not disposed here, and GDI+ needs the stream behind a Bitmap
            // to stay open for as long as the Bitmap is used.
            image = new Bitmap(new MemoryStream(Convert.FromBase64String(SetUpIcons(Index))));
            // Returns the same Bitmap instance just stored in the static field. A second call does
            // not reuse it; it builds a fresh bitmap from freshly decrypted data.
            return image;
        }

        /// <summary>
        /// Always reports 200, the length fixed in the static constructor, whether or not any slot
        /// has been filled yet. Calling this first triggers the static constructor but fills no
        /// slots. Callers should treat 0 to 199 as the valid range for GetIcon.
        /// </summary>
        public static int IconCount() =>
            strBase64.Length;

        /// <summary>
        /// Fills every slot, not just the one asked for, so each GetIcon call costs 200 Decrypt
        /// calls. The slots are written from 0 up to 199, and each index appears exactly once.
        /// Indexes are written in a mix of decimal and hexadecimal, for example 0x10 for 16 and 20
        /// written plainly, and they still run in order. If any Decrypt call throws, the exception
        /// leaves this method and GetIcon, and later slots keep whatever the previous call stored.
        /// </summary>
        private static string SetUpIcons(int Index)
        {
            // Each Decrypt argument is a constant int expression. Its final value is what selects
            // the entry in StringProtection.StringTable. Changing any operand changes which entry
            // is fetched, so these expressions must be kept exactly as written.
            strBase64[0] = StringProtection.StringTable.Decrypt(unchecked(901660437 + 428825845) ^ 1330490320);
            strBase64[1] = StringProtection.StringTable.Decrypt((-1930670580 + 2030757856) ^ 100102978);
            strBase64[2] = StringProtection.StringTable.Decrypt(-975607121 ^ -975618907);
            // XOR is associative and commutative, so a three-operand chain like this gives the
            // same int whatever order its operands are grouped in.
            strBase64[3] = StringProtection.StringTable.Decrypt(1084586098 ^ 30350437 ^ 1097469257);
            strBase64[4] = StringProtection.StringTable.Decrypt(-963896368 ^ -963877550);
            strBase64[5] = StringProtection.StringTable.Decrypt(360931438 ^ 360970624);
            strBase64[6] = StringProtection.StringTable.Decrypt(-1665825735 ^ -1665849037);
            strBase64[7] = StringProtection.StringTable.Decrypt(160091984 ^ 160040102);
            strBase64[8] = StringProtection.StringTable.Decrypt(1490717925 ^ -158841476 ^ -1370349909);
            strBase64[9] = StringProtection.StringTable.Decrypt(-434085253 ^ -434073907);
            // Negating 1890114719 stays inside the int range, so the unchecked wrapper changes
            // nothing here. It is harmless to the resulting value.
            strBase64[10] = StringProtection.StringTable.Decrypt(unchecked(-(1890114719)) ^ -1890066781);
            strBase64[11] = StringProtection.StringTable.Decrypt(1293561741 ^ 1293629139);
            // In C#, shift operators bind tighter than ^, so the right shift by 3 happens first
            // and its result is then XORed. On a negative int, >> is an arithmetic shift that
            // keeps the sign bit, so the shifted value stays negative.
            strBase64[12] = StringProtection.StringTable.Decrypt(-482128017 >> 3 ^ -60203017);
            strBase64[13] = StringProtection.StringTable.Decrypt(-581462983 ^ -581510057);
            strBase64[14] = StringProtection.StringTable.Decrypt(284269820 ^ 284214006);
            strBase64[15] = StringProtection.StringTable.Decrypt(-1359317250 ^ -1359278576);
            // Same precedence rule: 448232737 is shifted right by one bit first, which halves it
            // with truncation, and the result is XORed with the second operand.
            strBase64[0x10] = StringProtection.StringTable.Decrypt(448232737 >> 1 ^ 224013018);
            strBase64[0x11] = StringProtection.StringTable.Decrypt(unchecked(-(397288941)) ^ -397381379);
            strBase64[0x12] = StringProtection.StringTable.Decrypt(unchecked(-(-672546523)) ^ 672661065);
            strBase64[0x13] = StringProtection.StringTable.Decrypt(30321408 ^ 30372478);
            strBase64[20] = StringProtection.StringTable.Decrypt(1567578080 ^ 1567531642);
            strBase64[0x15] = StringProtection.StringTable.Decrypt(-2056500892 ^ -2056371238);
            // The sum 1583991784 + 608435919 is larger than int.MaxValue (2147483647). Without
            // unchecked, this constant expression would be a compile-time overflow error; with it,
            // the sum wraps around to a negative int before the XOR.
            strBase64[0x16] = StringProtection.StringTable.Decrypt(unchecked(1583991784 + 608435919) ^ -2102399371);
            strBase64[0x17] = StringProtection.StringTable.Decrypt(1567578080 ^ 1567449686);
            strBase64[0x18] = StringProtection.StringTable.Decrypt(913851602 ^ 913965864);
            strBase64[0x19] = StringProtection.StringTable.Decrypt(1347277441 ^ 1347390975);
            strBase64[0x1a] = StringProtection.StringTable.Decrypt(-1461502943 ^ -1461629757);
            // Left shifts in C# are never overflow-checked. Bits pushed past bit 31 are simply
            // dropped, so shifting 1372376091 left by 2 needs no unchecked wrapper even though the
            // true product would not fit in an int.
            strBase64[0x1b] = StringProtection.StringTable.Decrypt(1372376091 << 2 ^ 1194439010);
            strBase64[0x1c] = StringProtection.StringTable.Decrypt(-139934428 ^ -139831786);
            strBase64[0x1d] = StringProtection.StringTable.Decrypt(160091984 ^ 159933958);
            strBase64[30] = StringProtection.StringTable.Decrypt(1347277441 ^ 1347382563);
            strBase64[0x1f] = StringProtection.StringTable.Decrypt(1580304288 ^ 1580424238);
            // The ~ operator binds tighter than ^, so the bitwise complement of -1897625975 is
            // taken first. For an int, ~x equals -x - 1, so it yields 1897625974 before the XOR.
            strBase64[0x20] = StringProtection.StringTable.Decrypt(~-1897625975 ^ 1897502036);
            strBase64[0x21] = StringProtection.StringTable.Decrypt(-984616662 ^ -984812716);
            strBase64[0x22] = StringProtection.StringTable.Decrypt(1293561741 ^ 1293498767);
            strBase64[0x23] = StringProtection.StringTable.Decrypt(unchecked(-(-670841029)) ^ 671027715);
            strBase64[0x24] = StringProtection.StringTable.Decrypt(256209539 ^ 256258721);
            strBase64[0x25] = StringProtection.StringTable.Decrypt(1842524340 ^ 1842472410);
            strBase64[0x26] = StringProtection.StringTable.Decrypt(unchecked(-(1890114719)) ^ -1890301845);
            // Subtracting a negative constant is the same as adding its magnitude. Here the result
            // stays in range, so no wrapping takes place.
            strBase64[0x27] = StringProtection.StringTable.Decrypt((-1047594964 - -859118684) ^ -188247562);
            strBase64[40] = StringProtection.StringTable.Decrypt((194546208 - 797401061) ^ -602754591);
            strBase64[0x29] = StringProtection.StringTable.Decrypt(913851602 ^ 914092548);
            strBase64[0x2a] = StringProtection.StringTable.Decrypt(959603897 ^ 959556491);
            strBase64[0x2b] = StringProtection.StringTable.Decrypt(-1583627266 >> 2 ^ -396027207);
            strBase64[0x2c] = StringProtection.StringTable.Decrypt(~543388089 ^ -543198428);
            strBase64[0x2d] = StringProtection.StringTable.Decrypt(~-304424207 ^ 304167208);
            strBase64[0x2e] = StringProtection.StringTable.Decrypt(1584733849 << 2 ^ 2043693102);
            strBase64[0x2f] = StringProtection.StringTable.Decrypt(~-1531089300 ^ 1531370141);
            // The unchecked wrapper covers only the subtraction. Whether it actually matters
            // depends on whether the difference leaves the int range; here it does not.
            strBase64[0x30] = StringProtection.StringTable.Decrypt(unchecked(-1480107593 - -325000354) ^ -1155389149);
            strBase64[0x31] = StringProtection.StringTable.Decrypt(-2101067453 ^ -2101332835);
            strBase64[50] = StringProtection.StringTable.Decrypt(~-2084618086 ^ 2084845455);
            strBase64[0x33] = StringProtection.StringTable.Decrypt(1490717925 ^ -158841476 ^ -1370068409);
            strBase64[0x34] = StringProtection.StringTable.Decrypt(851585045 ^ 851896535);
            strBase64[0x35] = StringProtection.StringTable.Decrypt(-139934428 ^ -139715982);
            strBase64[0x36] = StringProtection.StringTable.Decrypt(unchecked(-891862319 - -1749165027) ^ 857578966);
            strBase64[0x37] = StringProtection.StringTable.Decrypt(-1777756658 ^ -1463359385 ^ 1053451351);
            strBase64[0x38] = StringProtection.StringTable.Decrypt(-139934428 ^ -139595538);
            strBase64[0x39] = StringProtection.StringTable.Decrypt(-1208239118 ^ 205185465 ^ -1144778347);
            strBase64[0x3a] = StringProtection.StringTable.Decrypt(1321313547 ^ 1321517641);
            strBase64[0x3b] = StringProtection.StringTable.Decrypt(-1848155749 ^ -1848449779);
            strBase64[60] = StringProtection.StringTable.Decrypt(249608232 ^ 249894914);
            strBase64[0x3d] = StringProtection.StringTable.Decrypt(-1981257562 ^ -1980901936);
            strBase64[0x3e] = StringProtection.StringTable.Decrypt(-1184209748 ^ -1183859594);
            strBase64[0x3f] = StringProtection.StringTable.Decrypt(1774416030 ^ 1774617656);
            // The same base expression, unchecked(-1268799439 + 1728780656), appears in several
            // slots. Only the second XOR operand tells those slots apart, so each one still gets
            // its own key.
            strBase64[0x40] = StringProtection.StringTable.Decrypt(unchecked(-1268799439 + 1728780656) ^ 460116451);
            strBase64[0x41] = StringProtection.StringTable.Decrypt(284269820 ^ 284669690);
            strBase64[0x42] = StringProtection.StringTable.Decrypt(-1728296713 << 1 ^ 838783708);
            strBase64[0x43] = StringProtection.StringTable.Decrypt(288566522 ^ 288716780);
            strBase64[0x44] = StringProtection.StringTable.Decrypt(~1282546668 ^ -1282698839);
            strBase64[0x45] = StringProtection.StringTable.Decrypt(1262271901 ^ 1262105019);
            strBase64[70] = StringProtection.StringTable.Decrypt(-556001399 ^ -556092765);
            // Shifting by 6 discards the top six bits of 1529722976, and the sign of the result
            // comes from whichever bit lands in position 31. Since shifts are unchecked, this
            // compiles as written.
            strBase64[0x47] = StringProtection.StringTable.Decrypt(1529722976 << 6 ^ -882331882);
            strBase64[0x48] = StringProtection.StringTable.Decrypt(-1981257562 ^ -1980849348);
            strBase64[0x49] = StringProtection.StringTable.Decrypt(-1172030477 ^ -1172123035);
            // The parentheses here only make clear the grouping that precedence would give anyway:
            // the shift runs before the XOR, exactly as in the unparenthesized form used at slot
            // 0x5c.
            strBase64[0x4a] = StringProtection.StringTable.Decrypt((-1315946862 >> 5) ^ -41187770);
            strBase64[0x4b] = StringProtection.StringTable.Decrypt(160091984 ^ 160295414);
            strBase64[0x4c] = StringProtection.StringTable.Decrypt(1842524340 ^ 1842712486);
            strBase64[0x4d] = StringProtection.StringTable.Decrypt(-434085253 ^ -433636475);
            strBase64[0x4e] = StringProtection.StringTable.Decrypt(unchecked(-(1257069751)) ^ -1256860701);
            strBase64[0x4f] = StringProtection.StringTable.Decrypt(256209539 ^ 256047205);
            strBase64[80] = StringProtection.StringTable.Decrypt(-640795099 ^ -641097737);
            strBase64[0x51] = StringProtection.StringTable.Decrypt(-1461502943 ^ -1461419601);
            strBase64[0x52] = StringProtection.StringTable.Decrypt(959603897 ^ 959823547);
            strBase64[0x53] = StringProtection.StringTable.Decrypt(30321408 ^ 29974190);
            strBase64[0x54] = StringProtection.StringTable.Decrypt(-1359317250 ^ -1359840476);
            // Shifting left by 4 multiplies by 16 modulo 2^32. The high bits of 1364819831 are
            // lost, and the wrapped value feeds the XOR.
            strBase64[0x55] = StringProtection.StringTable.Decrypt(1364819831 << 4 ^ 362795254);
            strBase64[0x56] = StringProtection.StringTable.Decrypt(unchecked(-1930670580 + 2030757856) ^ 100628302);
            strBase64[0x57] = StringProtection.StringTable.Decrypt(1107626848 ^ 1108170406);
            strBase64[0x58] = StringProtection.StringTable.Decrypt(-2053366432 ^ -2053871814);
            strBase64[0x59] = StringProtection.StringTable.Decrypt(182836389 ^ 183323155);
            strBase64[90] = StringProtection.StringTable.Decrypt(160091984 ^ 159546826);
            strBase64[0x5b] = StringProtection.StringTable.Decrypt(-434085253 ^ -433529459);
            strBase64[0x5c] = StringProtection.StringTable.Decrypt(-1315946862 >> 5 ^ -41659610);
            strBase64[0x5d] = StringProtection.StringTable.Decrypt(-800939950 ^ -1065404380 ^ 271938208);
            strBase64[0x5e] = StringProtection.StringTable.Decrypt(unchecked(-1932389170 + 495811087) ^ -1437168417);
            strBase64[0x5f] = StringProtection.StringTable.Decrypt(unchecked(-(-1296621617)) ^ 1296169455);
            strBase64[0x60] = StringProtection.StringTable.Decrypt(538090762 ^ 538685120);
            strBase64[0x61] = StringProtection.StringTable.Decrypt(unchecked(-312449888 + -900324408) ^ -1212169674);
            strBase64[0x62] = StringProtection.StringTable.Decrypt(-920449262 ^ -919966840);
            strBase64[0x63] = StringProtection.StringTable.Decrypt(-1907833056 ^ -1908294434);
            strBase64[0x64] = StringProtection.StringTable.Decrypt(912843024 ^ 912355914);
            // The same ~ base as slot 0x20, XORed with a different second operand, so it produces
            // a different key from that slot.
            strBase64[0x65] = StringProtection.StringTable.Decrypt(~-1897625975 ^ 1897058688);
            strBase64[0x66] = StringProtection.StringTable.Decrypt(-920449262 ^ -919941304);
            strBase64[0x67] = StringProtection.StringTable.Decrypt(-2053366432 ^ -2053780858);
            strBase64[0x68] = StringProtection.StringTable.Decrypt(2143285323 ^ -2143530872 ^ -7711975);
            strBase64[0x69] = StringProtection.StringTable.Decrypt(423588183 >> 3 ^ 53338780);
            strBase64[0x6a] = StringProtection.StringTable.Decrypt(526642049 ^ 527025035);
            strBase64[0x6b] = StringProtection.StringTable.Decrypt(unchecked(194546208 - 797401061) ^ -602204795);
            strBase64[0x6c] = StringProtection.StringTable.Decrypt(160091984 ^ 159421178);
            strBase64[0x6d] = StringProtection.StringTable.Decrypt(-932911704 ^ -932277594);
            strBase64[110] = StringProtection.StringTable.Decrypt(-932911704 ^ -932285294);
            strBase64[0x6f] = StringProtection.StringTable.Decrypt(-1166371793 ^ -1167050271);
            strBase64[0x70] = StringProtection.StringTable.Decrypt(30321408 ^ 29646866);
            strBase64[0x71] = StringProtection.StringTable.Decrypt(-482128017 >> 3 ^ -60653453);
            strBase64[0x72] = StringProtection.StringTable.Decrypt(unchecked(-1289295330 - -1126342340) ^ -163410928);
            strBase64[0x73] = StringProtection.StringTable.Decrypt(-1184209748 ^ -1184793614);
            strBase64[0x74] = StringProtection.StringTable.Decrypt(~1282546668 ^ -1283006599);
            strBase64[0x75] = StringProtection.StringTable.Decrypt(-433977350 ^ -433499988);
            strBase64[0x76] = StringProtection.StringTable.Decrypt(-160294736 ^ -159814054);
            strBase64[0x77] = StringProtection.StringTable.Decrypt(1753245483 ^ 1753999629);
            strBase64[120] = StringProtection.StringTable.Decrypt(unchecked(-1268799439 + 1728780656) ^ 459368763);
            strBase64[0x79] = StringProtection.StringTable.Decrypt(-74899006 ^ -75308844);
            strBase64[0x7a] = StringProtection.StringTable.Decrypt(360931438 ^ 361282020);
            strBase64[0x7b] = StringProtection.StringTable.Decrypt(unchecked(-(980053799)) ^ -979474817);
            strBase64[0x7c] = StringProtection.StringTable.Decrypt(-920449262 ^ -919666184);
            strBase64[0x7d] = StringProtection.StringTable.Decrypt(unchecked(-1268799439 + 1728780656) ^ 459730191);
            strBase64[0x7e] = StringProtection.StringTable.Decrypt(284269820 ^ 285072918);
            strBase64[0x7f] = StringProtection.StringTable.Decrypt(unchecked(-(-2045070895)) ^ 2045318305);
            strBase64[0x80] = StringProtection.StringTable.Decrypt(unchecked(-1932389170 + 495811087) ^ -1437342929);
            strBase64[0x81] = StringProtection.StringTable.Decrypt(1364819831 << 4 ^ 362514702);
            // Another three-operand XOR chain. The first two operands recur in slots 0xa1, 0xa7
            // and 0xb1, and only the third operand changes between them.
            strBase64[130] = StringProtection.StringTable.Decrypt(1351717857 ^ -1850283884 ^ -1054088849);
            strBase64[0x83] = StringProtection.StringTable.Decrypt(unchecked(-312449888 + -900324408) ^ -1212531162);
            strBase64[0x84] = StringProtection.StringTable.Decrypt(unchecked(-755220488 - -988993681) ^ 233033155);
            strBase64[0x85] = StringProtection.StringTable.Decrypt(-984616662 ^ -985464636);
            strBase64[0x86] = StringProtection.StringTable.Decrypt(-1359317250 ^ -1359513500);
            strBase64[0x87] = StringProtection.StringTable.Decrypt(-1665825735 ^ -1665618681);
            strBase64[0x88] = StringProtection.StringTable.Decrypt(-1352950523 ^ -1353261401);
            strBase64[0x89] = StringProtection.StringTable.Decrypt(unchecked(-(189662523)) ^ -188966229);
            strBase64[0x8a] = StringProtection.StringTable.Decrypt(284269820 ^ 285007894);
            strBase64[0x8b] = StringProtection.StringTable.Decrypt(~543388089 ^ -544138128);
            strBase64[0x8c] = StringProtection.StringTable.Decrypt(1490717925 ^ -158841476 ^ -1369481173);
            strBase64[0x8d] = StringProtection.StringTable.Decrypt(-1777756658 ^ -1463359385 ^ 1052946671);
            strBase64[0x8e] = StringProtection.StringTable.Decrypt(~302258597 ^ -302640616);
            strBase64[0x8f] = StringProtection.StringTable.Decrypt(1347277441 ^ 1346618847);
            strBase64[0x90] = StringProtection.StringTable.Decrypt(-1379351339 ^ -1379498865);
            strBase64[0x91] = StringProtection.StringTable.Decrypt(-1728296713 << 1 ^ 838269032);
            strBase64[0x92] = StringProtection.StringTable.Decrypt(unchecked(-1268799439 + 1728780656) ^ 459559123);
            strBase64[0x93] = StringProtection.StringTable.Decrypt(-1665825735 ^ -1665453689);
            strBase64[0x94] = StringProtection.StringTable.Decrypt(~-465848045 ^ 466263726);
            strBase64[0x95] = StringProtection.StringTable.Decrypt(1584733849 << 2 ^ 2044363002);
            strBase64[0x96] = StringProtection.StringTable.Decrypt(unchecked(-(397288941)) ^ -396429199);
            strBase64[0x97] = StringProtection.StringTable.Decrypt(703149180 ^ 702968554);
            strBase64[0x98] = StringProtection.StringTable.Decrypt(1884346209 ^ 1885320291);
            strBase64[0x99] = StringProtection.StringTable.Decrypt(~-304424207 ^ 304763576);
            strBase64[0x9a] = StringProtection.StringTable.Decrypt(-2056500892 ^ -2057055578);
            strBase64[0x9b] = StringProtection.StringTable.Decrypt(unchecked(-1047594964 - -859118684) ^ -187980866);
            strBase64[0x9c] = StringProtection.StringTable.Decrypt(~781873052 ^ -781564239);
            strBase64[0x9d] = StringProtection.StringTable.Decrypt(~543388089 ^ -543983096);
            strBase64[0x9e] = StringProtection.StringTable.Decrypt(~-406009650 ^ 404955979);
            strBase64[0x9f] = StringProtection.StringTable.Decrypt(~-2103123803 ^ 2102079908);
            strBase64[160] = StringProtection.StringTable.Decrypt(-1359317250 ^ -1360380532);
            strBase64[0xa1] = StringProtection.StringTable.Decrypt(1351717857 ^ -1850283884 ^ -1053357453);
            strBase64[0xa2] = StringProtection.StringTable.Decrypt(1842524340 ^ 1841439862);
            // Shifting a negative int left by 5 also drops its high bits. The sign of the result
            // can flip depending on bit 26 of the original value.
            strBase64[0xa3] = StringProtection.StringTable.Decrypt(-605415411 << 5 ^ 2102637766);
            strBase64[0xa4] = StringProtection.StringTable.Decrypt(-1184209748 ^ -1183141322);
            strBase64[0xa5] = StringProtection.StringTable.Decrypt(315685432 << 5 ^ 1510981302);
            strBase64[0xa6] = StringProtection.StringTable.Decrypt(1179634503 ^ 1180619045);
            strBase64[0xa7] = StringProtection.StringTable.Decrypt(1351717857 ^ -1850283884 ^ -1053410445);
            strBase64[0xa8] = StringProtection.StringTable.Decrypt(1567578080 ^ 1568540890);
            strBase64[0xa9] = StringProtection.StringTable.Decrypt(unchecked(-891862319 - -1749165027) ^ 856168922);
            strBase64[170] = StringProtection.StringTable.Decrypt(-2056500892 ^ -2055344882);
            strBase64[0xab] = StringProtection.StringTable.Decrypt(-1848155749 ^ -1849237795);
            // Adding a negative number to a positive one cannot overflow, so this unchecked has no
            // effect on the value.
            strBase64[0xac] = StringProtection.StringTable.Decrypt(unchecked(1909594533 + -782704109) ^ 1127949634);
            strBase64[0xad] = StringProtection.StringTable.Decrypt(unchecked(-(-2045070895)) ^ 2046250833);
            strBase64[0xae] = StringProtection.StringTable.Decrypt(1884346209 ^ 1883426235);
            strBase64[0xaf] = StringProtection.StringTable.Decrypt(unchecked(-891862319 - -1749165027) ^ 856379594);
            strBase64[0xb0] = StringProtection.StringTable.Decrypt(unchecked(-1930670580 + 2030757856) ^ 98919782);
            strBase64[0xb1] = StringProtection.StringTable.Decrypt(1351717857 ^ -1850283884 ^ -1053483213);
            strBase64[0xb2] = StringProtection.StringTable.Decrypt(1567578080 ^ 1568484802);
            strBase64[0xb3] = StringProtection.StringTable.Decrypt(unchecked(-(-670841029)) ^ 669952155);
            strBase64[180] = StringProtection.StringTable.Decrypt(-2056500892 ^ -2055278898);
            strBase64[0xb5] = StringProtection.StringTable.Decrypt(1364819831 << 4 ^ 361056782);
            strBase64[0xb6] = StringProtection.StringTable.Decrypt(1605583368 ^ 1604425474);
            strBase64[0xb7] = StringProtection.StringTable.Decrypt(-1184209748 ^ -1183282614);
            strBase64[0xb8] = StringProtection.StringTable.Decrypt(-1777756658 ^ -1463359385 ^ 1054635587);
            strBase64[0xb9] = StringProtection.StringTable.Decrypt(~-1531089300 ^ 1532080365);
            strBase64[0xba] = StringProtection.StringTable.Decrypt(-160294736 ^ -161406798);
            strBase64[0xbb] = StringProtection.StringTable.Decrypt(-605415411 << 5 ^ 2102415470);
            strBase64[0xbc] = StringProtection.StringTable.Decrypt(423588183 >> 3 ^ 53774160);
            strBase64[0xbd] = StringProtection.StringTable.Decrypt(160091984 ^ 161040230);
            strBase64[190] = StringProtection.StringTable.Decrypt(-1359317250 ^ -1360407212);
            strBase64[0xbf] = StringProtection.StringTable.Decrypt(1479827317 ^ 1479009123);
            strBase64[0xc0] = StringProtection.StringTable.Decrypt(~543388089 ^ -544253748);
            strBase64[0xc1] = StringProtection.StringTable.Decrypt(unchecked(901660437 + 428825845) ^ 1331589172);
            strBase64[0xc2] = StringProtection.StringTable.Decrypt(1490717925 ^ -158841476 ^ -1371092469);
            strBase64[0xc3] = StringProtection.StringTable.Decrypt(-74899006 ^ -73582180);
            strBase64[0xc4] = StringProtection.StringTable.Decrypt(-932911704 ^ -932129430);
            strBase64[0xc5] = StringProtection.StringTable.Decrypt(913851602 ^ 913049764);
            strBase64[0xc6] = StringProtection.StringTable.Decrypt(1567578080 ^ 1568345602);
            // Slot 199 is the last one; writing index 200 would throw IndexOutOfRangeException
            // because the array has exactly 200 elements.
            strBase64[0xc7] = StringProtection.StringTable.Decrypt(unchecked(-(-720503418)) ^ 719743772);
            // Reads the requested slot only after the whole table has been rewritten. For example,
            // GetIcon(3) decrypts all 200 entries, then returns strBase64[3]. A negative Index, or
            // one of 200 or more, throws at this line.
            return strBase64[Index];
        }

        /// <summary>
        /// The runtime calls this once, before the first access to any member of the class. So
        /// IconCount or GetIcon can never see a null strBase64 field, provided this constructor
        /// finishes.
        /// </summary>
        static CYIcons()
        {
            // Runs before the table is allocated. If it throws, the type initializer fails, the
            // array is never created, and every later use of CYIcons throws
            // TypeInitializationException.
            RuntimeProtection.Guard.Initialize();
            // The length 200 matches the highest index SetUpIcons writes (199) and is the only
            // source of the value IconCount reports. It has to change together with the slot
            // assignments.
            strBase64 = new string[200];
        }
    }
}
