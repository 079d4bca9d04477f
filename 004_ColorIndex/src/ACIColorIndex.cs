/*
 * Converts between a one-byte color index and an RGB triple through fixed lookup tables that each
 * instance builds for itself. Construction fills the tables first and then derives the missing
 * half of the pair. An RGB input is turned into a "r,g,b" decimal string and looked up, first in a
 * table for indices 0 to 7 and then in one for 8 to 255. An index input is looked up in a
 * 256-entry table of byte arrays. Only exact matches are found: an RGB triple absent from both
 * string tables throws KeyNotFoundException rather than being mapped to a nearby color. After
 * construction, the RGB and ColorIndex properties are separate fields that no setter keeps in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ColorIndex
{
    /// <summary>
    /// Holds one color as both an RGB byte array and an index into the tables below. Every
    /// constructor calls InitializeColors once before any lookup, because the two string tables
    /// start empty and ColorData is replaced there.
    /// </summary>
    public class ACIColorIndex
    {
        /// <summary>
        /// Starts as a fresh three-byte array so the (r, g, b) and Color constructors can write
        /// channels into it in place. The byte-array and index constructors replace it with another
        /// array instead.
        /// </summary>
        private byte[] _rgb = new byte[3];
        /// <summary>
        /// Exposes the array itself, not a copy, so a caller who changes an element changes this
        /// instance's color. Neither that nor assigning a new array recomputes ColorIndex; call
        /// GetACIColorIndex() to get the index for the current contents.
        /// </summary>
        public byte[] RGB
        {
            get { return _rgb;}
            // Accepts any array, including null or one with fewer than three elements. Nothing is
            // checked until GetACIColorIndex() builds its key from it and throws.
            set { _rgb = value; }
        }

        /// <summary>
        /// Every constructor overwrites this 255 starting value, either from a lookup, from the
        /// argument, or with 7.
        /// </summary>
        private byte _ColorIndex = 255;
        /// <summary>
        /// Setting this does not change RGB, so after a direct assignment the two properties can
        /// describe different colors.
        /// </summary>
        public byte ColorIndex
        {
            get { return _ColorIndex; }
            set { _ColorIndex = value; }
        }

        /// <summary>
        /// Index-to-RGB table with one entry for each byte value 0 to 255, so a lookup by any byte
        /// index finds an entry. The empty dictionary created here is discarded when
        /// InitializeColors assigns a new one.
        /// </summary>
        Dictionary<byte, byte[]> ColorData = new System.Collections.Generic.Dictionary<byte, byte[]>();
        /// <summary>
        /// Reverse table for indices 0 to 7, keyed by "r,g,b" strings. It is searched before
        /// RGBData, so triples listed in both resolve to the low index.
        /// </summary>
        Dictionary<string, byte> RGBDataPrimary = new System.Collections.Generic.Dictionary<string, byte>();
        /// <summary>
        /// Reverse table for indices 8 to 255, with the same key format as RGBDataPrimary.
        /// </summary>
        Dictionary<string, byte> RGBData = new System.Collections.Generic.Dictionary<string, byte>();

        /// <summary>
        /// Builds from three channel values: it writes them into the existing array, fills the
        /// tables, then looks up the index. The order matters because the lookup reads
        /// RGBDataPrimary and RGBData, which are empty until InitializeColors runs. Example: (189,
        /// 0, 0) is not in the primary table, so RGBData gives 12.
        /// </summary>
        public ACIColorIndex(byte r, byte g, byte b)
        {
            // RGB still returns the three-byte array from the field initializer here, since
            // nothing has replaced it yet.
            RGB[0] = r;
            RGB[1] = g;
            RGB[2] = b;
            InitializeColors();
            // Throws KeyNotFoundException when the triple is in neither table, for example (1, 2,
            // 3), so no instance is produced for colors outside the list.
            ColorIndex = GetACIColorIndex(RGB);
        }

        /// <summary>
        /// Keeps the caller's array as RGB rather than copying it. Later writes by the caller
        /// through that array change this instance's RGB but not its ColorIndex. The array needs at
        /// least three elements: extra elements are ignored by the key, a shorter array makes key
        /// building throw IndexOutOfRangeException, and null throws NullReferenceException at the
        /// first element.
        /// </summary>
        public ACIColorIndex(Byte[] rgb)
        {
            RGB = rgb;
            InitializeColors();
            // Passes the parameter, which is the same array now held in RGB, so this matches
            // calling GetACIColorIndex() with no argument.
            ColorIndex = GetACIColorIndex(rgb);
        }

        /// <summary>
        /// Takes only the R, G and B components of the Color and drops alpha. A half-transparent
        /// pure red therefore gets the same index as opaque red, 1.
        /// </summary>
        public ACIColorIndex(Color color)
        {
            RGB[0] = color.R;
            RGB[1] = color.G;
            RGB[2] = color.B;
            // Must come before the lookup below; otherwise both string tables are empty and the
            // lookup throws.
            InitializeColors();
            ColorIndex = GetACIColorIndex(RGB);
        }

        /// <summary>
        /// Looks up the index for the first three elements of rgb, independent of this instance's
        /// own RGB, but it relies on the tables this instance built. Example: {255, 170, 170}
        /// becomes the key "255,170,170". That key is not in RGBDataPrimary, so RGBData returns 11.
        /// </summary>
        public byte GetACIColorIndex(Byte[] rgb)
        {
            // Each channel is written in plain decimal, separated by commas with no spaces,
            // matching the literal keys in InitializeColors. A key formatted any other way, for
            // example with spaces, would miss every entry.
            string key = rgb[0].ToString() + ","+ rgb[1].ToString() + ","+ rgb[2].ToString();
            // Checking the primary table first settles overlaps: {255, 0, 0} is stored in both
            // tables, as 1 and as 10, and this returns 1. The RGBData indexer has no containment
            // check, so an unlisted triple throws KeyNotFoundException.
            if (RGBDataPrimary.ContainsKey(key))
                return RGBDataPrimary[key];
            else
                return RGBData[key];
        }

        /// <summary>
        /// Same lookup as the overload above, applied to the current RGB property. The result is
        /// returned but not stored in ColorIndex, so call this after RGB has been replaced or
        /// edited.
        /// </summary>
        public byte GetACIColorIndex()
        {
            // If RGB was set to null or to an array shorter than three, this line throws before
            // any table is consulted.
            string key = RGB[0].ToString() + "," + RGB[1].ToString() + "," + RGB[2].ToString();
            if (RGBDataPrimary.ContainsKey(key))
                return RGBDataPrimary[key];
            else
                return RGBData[key];
        }

        /// <summary>
        /// Builds white with index 7 directly, without a lookup. A lookup of {255, 255, 255} would
        /// also give 7, because the primary table is checked before entry 255 in RGBData.
        /// </summary>
        public ACIColorIndex()
        { 
            RGB[0] = 255;
            RGB[1] = 255;
            RGB[2] = 255;
            // Assigned before the tables exist, which is harmless here because no lookup depends
            // on them.
            ColorIndex = 7;
            InitializeColors();
        }

        /// <summary>
        /// Builds from an index; every byte value has an entry in ColorData, so the lookup cannot
        /// miss. RGB becomes the very array stored in ColorData, so editing RGB's elements also
        /// edits this instance's table entry. The index is kept as given, so a round trip may not
        /// return it: 10 gives RGB {255, 0, 0}, and GetACIColorIndex() on that returns 1.
        /// </summary>
        public ACIColorIndex(byte aciColorIndex)
        {
            ColorIndex = aciColorIndex;
            // Must precede the ColorData lookup below: the dictionary from the field initializer
            // is empty, and indexing it would throw KeyNotFoundException.
            InitializeColors();
            RGB = ColorData[aciColorIndex];
        }

        /// <summary>
        /// Fills all three tables for this instance. ColorData is rebuilt from a new dictionary,
        /// but the two string tables are only added to. A second call on the same instance would
        /// therefore throw ArgumentException on the first repeated key; every constructor calls it
        /// exactly once.
        /// </summary>
        void InitializeColors()
        {
            ColorData = new Dictionary<byte, byte[]>();
            // Keys run from 0 to 255 in order, one per byte value. Each value is a new
            // three-element array in R, G, B order, as RGB expects.
            ColorData.Add(0, new byte[] { 0, 0, 0 });
            ColorData.Add(1, new byte[] { 255, 0, 0 });
            ColorData.Add(2, new byte[] { 255, 255, 0 });
            ColorData.Add(3, new byte[] { 0, 255, 0 });
            ColorData.Add(4, new byte[] { 0, 255, 255 });
            ColorData.Add(5, new byte[] { 0, 0, 255 });
            ColorData.Add(6, new byte[] { 255, 0, 255 });
            // Index 7 and index 255 hold the same white triple, so index-to-RGB is not one-to-one;
            // converting white back yields 7.
            ColorData.Add(7, new byte[] { 255, 255, 255 });
            ColorData.Add(8, new byte[] { 65, 65, 65 });
            ColorData.Add(9, new byte[] { 128, 128, 128 });
            // Index 10 repeats the triple of index 1. ColorData maps both indices to {255, 0, 0},
            // but the reverse lookup of that triple returns only 1.
            ColorData.Add(10, new byte[] { 255, 0, 0 });
            ColorData.Add(11, new byte[] { 255, 170, 170 });
            ColorData.Add(12, new byte[] { 189, 0, 0 });
            ColorData.Add(13, new byte[] { 189, 126, 126 });
            ColorData.Add(14, new byte[] { 129, 0, 0 });
            ColorData.Add(15, new byte[] { 129, 86, 86 });
            ColorData.Add(16, new byte[] { 104, 0, 0 });
            ColorData.Add(17, new byte[] { 104, 69, 69 });
            ColorData.Add(18, new byte[] { 79, 0, 0 });
            ColorData.Add(19, new byte[] { 79, 53, 53 });
            ColorData.Add(20, new byte[] { 255, 63, 0 });
            ColorData.Add(21, new byte[] { 255, 191, 170 });
            ColorData.Add(22, new byte[] { 189, 46, 0 });
            ColorData.Add(23, new byte[] { 189, 141, 126 });
            ColorData.Add(24, new byte[] { 129, 31, 0 });
            ColorData.Add(25, new byte[] { 129, 96, 86 });
            ColorData.Add(26, new byte[] { 104, 25, 0 });
            ColorData.Add(27, new byte[] { 104, 78, 69 });
            ColorData.Add(28, new byte[] { 79, 19, 0 });
            ColorData.Add(29, new byte[] { 79, 59, 53 });
            ColorData.Add(30, new byte[] { 255, 127, 0 });
            ColorData.Add(31, new byte[] { 255, 212, 170 });
            ColorData.Add(32, new byte[] { 189, 94, 0 });
            ColorData.Add(33, new byte[] { 189, 157, 126 });
            ColorData.Add(34, new byte[] { 129, 64, 0 });
            ColorData.Add(35, new byte[] { 129, 107, 86 });
            ColorData.Add(36, new byte[] { 104, 52, 0 });
            ColorData.Add(37, new byte[] { 104, 86, 69 });
            ColorData.Add(38, new byte[] { 79, 39, 0 });
            ColorData.Add(39, new byte[] { 79, 66, 53 });
            ColorData.Add(40, new byte[] { 255, 191, 0 });
            ColorData.Add(41, new byte[] { 255, 234, 170 });
            ColorData.Add(42, new byte[] { 189, 141, 0 });
            ColorData.Add(43, new byte[] { 189, 173, 126 });
            ColorData.Add(44, new byte[] { 129, 96, 0 });
            ColorData.Add(45, new byte[] { 129, 118, 86 });
            ColorData.Add(46, new byte[] { 104, 78, 0 });
            ColorData.Add(47, new byte[] { 104, 95, 69 });
            ColorData.Add(48, new byte[] { 79, 59, 0 });
            ColorData.Add(49, new byte[] { 79, 73, 53 });
            ColorData.Add(50, new byte[] { 255, 255, 0 });
            ColorData.Add(51, new byte[] { 255, 255, 170 });
            ColorData.Add(52, new byte[] { 189, 189, 0 });
            ColorData.Add(53, new byte[] { 189, 189, 126 });
            ColorData.Add(54, new byte[] { 129, 129, 0 });
            ColorData.Add(55, new byte[] { 129, 129, 86 });
            ColorData.Add(56, new byte[] { 104, 104, 0 });
            ColorData.Add(57, new byte[] { 104, 104, 69 });
            ColorData.Add(58, new byte[] { 79, 79, 0 });
            ColorData.Add(59, new byte[] { 79, 79, 53 });
            ColorData.Add(60, new byte[] { 191, 255, 0 });
            ColorData.Add(61, new byte[] { 234, 255, 170 });
            ColorData.Add(62, new byte[] { 141, 189, 0 });
            ColorData.Add(63, new byte[] { 173, 189, 126 });
            ColorData.Add(64, new byte[] { 96, 129, 0 });
            ColorData.Add(65, new byte[] { 118, 129, 86 });
            ColorData.Add(66, new byte[] { 78, 104, 0 });
            ColorData.Add(67, new byte[] { 95, 104, 69 });
            ColorData.Add(68, new byte[] { 59, 79, 0 });
            ColorData.Add(69, new byte[] { 73, 79, 53 });
            ColorData.Add(70, new byte[] { 127, 255, 0 });
            ColorData.Add(71, new byte[] { 212, 255, 170 });
            ColorData.Add(72, new byte[] { 94, 189, 0 });
            ColorData.Add(73, new byte[] { 157, 189, 126 });
            ColorData.Add(74, new byte[] { 64, 129, 0 });
            ColorData.Add(75, new byte[] { 107, 129, 86 });
            ColorData.Add(76, new byte[] { 52, 104, 0 });
            ColorData.Add(77, new byte[] { 86, 104, 69 });
            ColorData.Add(78, new byte[] { 39, 79, 0 });
            ColorData.Add(79, new byte[] { 66, 79, 53 });
            ColorData.Add(80, new byte[] { 63, 255, 0 });
            ColorData.Add(81, new byte[] { 191, 255, 170 });
            ColorData.Add(82, new byte[] { 46, 189, 0 });
            ColorData.Add(83, new byte[] { 141, 189, 126 });
            ColorData.Add(84, new byte[] { 31, 129, 0 });
            ColorData.Add(85, new byte[] { 96, 129, 86 });
            ColorData.Add(86, new byte[] { 25, 104, 0 });
            ColorData.Add(87, new byte[] { 78, 104, 69 });
            ColorData.Add(88, new byte[] { 19, 79, 0 });
            ColorData.Add(89, new byte[] { 59, 79, 53 });
            ColorData.Add(90, new byte[] { 0, 255, 0 });
            ColorData.Add(91, new byte[] { 170, 255, 170 });
            ColorData.Add(92, new byte[] { 0, 189, 0 });
            ColorData.Add(93, new byte[] { 126, 189, 126 });
            ColorData.Add(94, new byte[] { 0, 129, 0 });
            ColorData.Add(95, new byte[] { 86, 129, 86 });
            ColorData.Add(96, new byte[] { 0, 104, 0 });
            ColorData.Add(97, new byte[] { 69, 104, 69 });
            ColorData.Add(98, new byte[] { 0, 79, 0 });
            ColorData.Add(99, new byte[] { 53, 79, 53 });
            ColorData.Add(100, new byte[] { 0, 255, 63 });
            ColorData.Add(101, new byte[] { 170, 255, 191 });
            ColorData.Add(102, new byte[] { 0, 189, 46 });
            ColorData.Add(103, new byte[] { 126, 189, 141 });
            ColorData.Add(104, new byte[] { 0, 129, 31 });
            ColorData.Add(105, new byte[] { 86, 129, 96 });
            ColorData.Add(106, new byte[] { 0, 104, 25 });
            ColorData.Add(107, new byte[] { 69, 104, 78 });
            ColorData.Add(108, new byte[] { 0, 79, 19 });
            ColorData.Add(109, new byte[] { 53, 79, 59 });
            ColorData.Add(110, new byte[] { 0, 255, 127 });
            ColorData.Add(111, new byte[] { 170, 255, 212 });
            ColorData.Add(112, new byte[] { 0, 189, 94 });
            ColorData.Add(113, new byte[] { 126, 189, 157 });
            ColorData.Add(114, new byte[] { 0, 129, 64 });
            ColorData.Add(115, new byte[] { 86, 129, 107 });
            ColorData.Add(116, new byte[] { 0, 104, 52 });
            ColorData.Add(117, new byte[] { 69, 104, 86 });
            ColorData.Add(118, new byte[] { 0, 79, 39 });
            ColorData.Add(119, new byte[] { 53, 79, 66 });
            ColorData.Add(120, new byte[] { 0, 255, 191 });
            ColorData.Add(121, new byte[] { 170, 255, 234 });
            ColorData.Add(122, new byte[] { 0, 189, 141 });
            ColorData.Add(123, new byte[] { 126, 189, 173 });
            ColorData.Add(124, new byte[] { 0, 129, 96 });
            ColorData.Add(125, new byte[] { 86, 129, 118 });
            ColorData.Add(126, new byte[] { 0, 104, 78 });
            ColorData.Add(127, new byte[] { 69, 104, 95 });
            ColorData.Add(128, new byte[] { 0, 79, 59 });
            ColorData.Add(129, new byte[] { 53, 79, 73 });
            ColorData.Add(130, new byte[] { 0, 255, 255 });
            ColorData.Add(131, new byte[] { 170, 255, 255 });
            ColorData.Add(132, new byte[] { 0, 189, 189 });
            ColorData.Add(133, new byte[] { 126, 189, 189 });
            ColorData.Add(134, new byte[] { 0, 129, 129 });
            ColorData.Add(135, new byte[] { 86, 129, 129 });
            ColorData.Add(136, new byte[] { 0, 104, 104 });
            ColorData.Add(137, new byte[] { 69, 104, 104 });
            ColorData.Add(138, new byte[] { 0, 79, 79 });
            ColorData.Add(139, new byte[] { 53, 79, 79 });
            ColorData.Add(140, new byte[] { 0, 191, 255 });
            ColorData.Add(141, new byte[] { 170, 234, 255 });
            ColorData.Add(142, new byte[] { 0, 141, 189 });
            ColorData.Add(143, new byte[] { 126, 173, 189 });
            ColorData.Add(144, new byte[] { 0, 96, 129 });
            ColorData.Add(145, new byte[] { 86, 118, 129 });
            ColorData.Add(146, new byte[] { 0, 78, 104 });
            ColorData.Add(147, new byte[] { 69, 95, 104 });
            ColorData.Add(148, new byte[] { 0, 59, 79 });
            ColorData.Add(149, new byte[] { 53, 73, 79 });
            ColorData.Add(150, new byte[] { 0, 127, 255 });
            ColorData.Add(151, new byte[] { 170, 212, 255 });
            ColorData.Add(152, new byte[] { 0, 94, 189 });
            ColorData.Add(153, new byte[] { 126, 157, 189 });
            ColorData.Add(154, new byte[] { 0, 64, 129 });
            ColorData.Add(155, new byte[] { 86, 107, 129 });
            ColorData.Add(156, new byte[] { 0, 52, 104 });
            ColorData.Add(157, new byte[] { 69, 86, 104 });
            ColorData.Add(158, new byte[] { 0, 39, 79 });
            ColorData.Add(159, new byte[] { 53, 66, 79 });
            ColorData.Add(160, new byte[] { 0, 63, 255 });
            ColorData.Add(161, new byte[] { 170, 191, 255 });
            ColorData.Add(162, new byte[] { 0, 46, 189 });
            ColorData.Add(163, new byte[] { 126, 141, 189 });
            ColorData.Add(164, new byte[] { 0, 31, 129 });
            ColorData.Add(165, new byte[] { 86, 96, 129 });
            ColorData.Add(166, new byte[] { 0, 25, 104 });
            ColorData.Add(167, new byte[] { 69, 78, 104 });
            ColorData.Add(168, new byte[] { 0, 19, 79 });
            ColorData.Add(169, new byte[] { 53, 59, 79 });
            ColorData.Add(170, new byte[] { 0, 0, 255 });
            ColorData.Add(171, new byte[] { 170, 170, 255 });
            ColorData.Add(172, new byte[] { 0, 0, 189 });
            ColorData.Add(173, new byte[] { 126, 126, 189 });
            ColorData.Add(174, new byte[] { 0, 0, 129 });
            ColorData.Add(175, new byte[] { 86, 86, 129 });
            ColorData.Add(176, new byte[] { 0, 0, 104 });
            ColorData.Add(177, new byte[] { 69, 69, 104 });
            ColorData.Add(178, new byte[] { 0, 0, 79 });
            ColorData.Add(179, new byte[] { 53, 53, 79 });
            ColorData.Add(180, new byte[] { 63, 0, 255 });
            ColorData.Add(181, new byte[] { 191, 170, 255 });
            ColorData.Add(182, new byte[] { 46, 0, 189 });
            ColorData.Add(183, new byte[] { 141, 126, 189 });
            ColorData.Add(184, new byte[] { 31, 0, 129 });
            ColorData.Add(185, new byte[] { 96, 86, 129 });
            ColorData.Add(186, new byte[] { 25, 0, 104 });
            ColorData.Add(187, new byte[] { 78, 69, 104 });
            ColorData.Add(188, new byte[] { 19, 0, 79 });
            ColorData.Add(189, new byte[] { 59, 53, 79 });
            ColorData.Add(190, new byte[] { 127, 0, 255 });
            ColorData.Add(191, new byte[] { 212, 170, 255 });
            ColorData.Add(192, new byte[] { 94, 0, 189 });
            ColorData.Add(193, new byte[] { 157, 126, 189 });
            ColorData.Add(194, new byte[] { 64, 0, 129 });
            ColorData.Add(195, new byte[] { 107, 86, 129 });
            ColorData.Add(196, new byte[] { 52, 0, 104 });
            ColorData.Add(197, new byte[] { 86, 69, 104 });
            ColorData.Add(198, new byte[] { 39, 0, 79 });
            ColorData.Add(199, new byte[] { 66, 53, 79 });
            ColorData.Add(200, new byte[] { 191, 0, 255 });
            ColorData.Add(201, new byte[] { 234, 170, 255 });
            ColorData.Add(202, new byte[] { 141, 0, 189 });
            ColorData.Add(203, new byte[] { 173, 126, 189 });
            ColorData.Add(204, new byte[] { 96, 0, 129 });
            ColorData.Add(205, new byte[] { 118, 86, 129 });
            ColorData.Add(206, new byte[] { 78, 0, 104 });
            ColorData.Add(207, new byte[] { 95, 69, 104 });
            ColorData.Add(208, new byte[] { 59, 0, 79 });
            ColorData.Add(209, new byte[] { 73, 53, 79 });
            ColorData.Add(210, new byte[] { 255, 0, 255 });
            ColorData.Add(211, new byte[] { 255, 170, 255 });
            ColorData.Add(212, new byte[] { 189, 0, 189 });
            ColorData.Add(213, new byte[] { 189, 126, 189 });
            ColorData.Add(214, new byte[] { 129, 0, 129 });
            ColorData.Add(215, new byte[] { 129, 86, 129 });
            ColorData.Add(216, new byte[] { 104, 0, 104 });
            ColorData.Add(217, new byte[] { 104, 69, 104 });
            ColorData.Add(218, new byte[] { 79, 0, 79 });
            ColorData.Add(219, new byte[] { 79, 53, 79 });
            ColorData.Add(220, new byte[] { 255, 0, 191 });
            ColorData.Add(221, new byte[] { 255, 170, 234 });
            ColorData.Add(222, new byte[] { 189, 0, 141 });
            ColorData.Add(223, new byte[] { 189, 126, 173 });
            ColorData.Add(224, new byte[] { 129, 0, 96 });
            ColorData.Add(225, new byte[] { 129, 86, 118 });
            ColorData.Add(226, new byte[] { 104, 0, 78 });
            ColorData.Add(227, new byte[] { 104, 69, 95 });
            ColorData.Add(228, new byte[] { 79, 0, 59 });
            ColorData.Add(229, new byte[] { 79, 53, 73 });
            ColorData.Add(230, new byte[] { 255, 0, 127 });
            ColorData.Add(231, new byte[] { 255, 170, 212 });
            ColorData.Add(232, new byte[] { 189, 0, 94 });
            ColorData.Add(233, new byte[] { 189, 126, 157 });
            ColorData.Add(234, new byte[] { 129, 0, 64 });
            ColorData.Add(235, new byte[] { 129, 86, 107 });
            ColorData.Add(236, new byte[] { 104, 0, 52 });
            ColorData.Add(237, new byte[] { 104, 69, 86 });
            ColorData.Add(238, new byte[] { 79, 0, 39 });
            ColorData.Add(239, new byte[] { 79, 53, 66 });
            ColorData.Add(240, new byte[] { 255, 0, 63 });
            ColorData.Add(241, new byte[] { 255, 170, 191 });
            ColorData.Add(242, new byte[] { 189, 0, 46 });
            ColorData.Add(243, new byte[] { 189, 126, 141 });
            ColorData.Add(244, new byte[] { 129, 0, 31 });
            ColorData.Add(245, new byte[] { 129, 86, 96 });
            ColorData.Add(246, new byte[] { 104, 0, 25 });
            ColorData.Add(247, new byte[] { 104, 69, 78 });
            ColorData.Add(248, new byte[] { 79, 0, 19 });
            ColorData.Add(249, new byte[] { 79, 53, 59 });
            ColorData.Add(250, new byte[] { 51, 51, 51 });
            ColorData.Add(251, new byte[] { 80, 80, 80 });
            ColorData.Add(252, new byte[] { 105, 105, 105 });
            ColorData.Add(253, new byte[] { 130, 130, 130 });
            ColorData.Add(254, new byte[] { 190, 190, 190 });
            ColorData.Add(255, new byte[] { 255, 255, 255 });


            // Keys for indices 1 to 7 are also added to RGBData under other indices, for example
            // "255,255,0" as 2 here and 50 there. The tables are separate dictionaries, so Add
            // does not throw, and GetACIColorIndex resolves each such triple to the index here.
            // "0,0,0" appears only here, so black gives 0.
            RGBDataPrimary.Add("0,0,0", 0);
            RGBDataPrimary.Add("255,0,0", 1);
            RGBDataPrimary.Add("255,255,0", 2);
            RGBDataPrimary.Add("0,255,0", 3);
            RGBDataPrimary.Add("0,255,255", 4);
            RGBDataPrimary.Add("0,0,255", 5);
            RGBDataPrimary.Add("255,0,255", 6);
            RGBDataPrimary.Add("255,255,255", 7);
            // RGBData runs from 8 to 255, and a triple must match one key exactly. For instance,
            // (65, 65, 65) gives 8, while (64, 64, 64) is in neither table and throws on lookup.
            RGBData.Add("65,65,65", 8);
            RGBData.Add("128,128,128", 9);
            RGBData.Add("255,0,0", 10);
            RGBData.Add("255,170,170", 11);
            RGBData.Add("189,0,0", 12);
            RGBData.Add("189,126,126", 13);
            RGBData.Add("129,0,0", 14);
            RGBData.Add("129,86,86", 15);
            RGBData.Add("104,0,0", 16);
            RGBData.Add("104,69,69", 17);
            RGBData.Add("79,0,0", 18);
            RGBData.Add("79,53,53", 19);
            RGBData.Add("255,63,0", 20);
            RGBData.Add("255,191,170", 21);
            RGBData.Add("189,46,0", 22);
            RGBData.Add("189,141,126", 23);
            RGBData.Add("129,31,0", 24);
            RGBData.Add("129,96,86", 25);
            RGBData.Add("104,25,0", 26);
            RGBData.Add("104,78,69", 27);
            RGBData.Add("79,19,0", 28);
            RGBData.Add("79,59,53", 29);
            RGBData.Add("255,127,0", 30);
            RGBData.Add("255,212,170", 31);
            RGBData.Add("189,94,0", 32);
            RGBData.Add("189,157,126", 33);
            RGBData.Add("129,64,0", 34);
            RGBData.Add("129,107,86", 35);
            RGBData.Add("104,52,0", 36);
            RGBData.Add("104,86,69", 37);
            RGBData.Add("79,39,0", 38);
            RGBData.Add("79,66,53", 39);
            RGBData.Add("255,191,0", 40);
            RGBData.Add("255,234,170", 41);
            RGBData.Add("189,141,0", 42);
            RGBData.Add("189,173,126", 43);
            RGBData.Add("129,96,0", 44);
            RGBData.Add("129,118,86", 45);
            RGBData.Add("104,78,0", 46);
            RGBData.Add("104,95,69", 47);
            RGBData.Add("79,59,0", 48);
            RGBData.Add("79,73,53", 49);
            RGBData.Add("255,255,0", 50);
            RGBData.Add("255,255,170", 51);
            RGBData.Add("189,189,0", 52);
            RGBData.Add("189,189,126", 53);
            RGBData.Add("129,129,0", 54);
            RGBData.Add("129,129,86", 55);
            RGBData.Add("104,104,0", 56);
            RGBData.Add("104,104,69", 57);
            RGBData.Add("79,79,0", 58);
            RGBData.Add("79,79,53", 59);
            RGBData.Add("191,255,0", 60);
            RGBData.Add("234,255,170", 61);
            RGBData.Add("141,189,0", 62);
            RGBData.Add("173,189,126", 63);
            RGBData.Add("96,129,0", 64);
            RGBData.Add("118,129,86", 65);
            RGBData.Add("78,104,0", 66);
            RGBData.Add("95,104,69", 67);
            RGBData.Add("59,79,0", 68);
            RGBData.Add("73,79,53", 69);
            RGBData.Add("127,255,0", 70);
            RGBData.Add("212,255,170", 71);
            RGBData.Add("94,189,0", 72);
            RGBData.Add("157,189,126", 73);
            RGBData.Add("64,129,0", 74);
            RGBData.Add("107,129,86", 75);
            RGBData.Add("52,104,0", 76);
            RGBData.Add("86,104,69", 77);
            RGBData.Add("39,79,0", 78);
            RGBData.Add("66,79,53", 79);
            RGBData.Add("63,255,0", 80);
            RGBData.Add("191,255,170", 81);
            RGBData.Add("46,189,0", 82);
            RGBData.Add("141,189,126", 83);
            RGBData.Add("31,129,0", 84);
            RGBData.Add("96,129,86", 85);
            RGBData.Add("25,104,0", 86);
            RGBData.Add("78,104,69", 87);
            RGBData.Add("19,79,0", 88);
            RGBData.Add("59,79,53", 89);
            RGBData.Add("0,255,0", 90);
            RGBData.Add("170,255,170", 91);
            RGBData.Add("0,189,0", 92);
            RGBData.Add("126,189,126", 93);
            RGBData.Add("0,129,0", 94);
            RGBData.Add("86,129,86", 95);
            RGBData.Add("0,104,0", 96);
            RGBData.Add("69,104,69", 97);
            RGBData.Add("0,79,0", 98);
            RGBData.Add("53,79,53", 99);
            RGBData.Add("0,255,63", 100);
            RGBData.Add("170,255,191", 101);
            RGBData.Add("0,189,46", 102);
            RGBData.Add("126,189,141", 103);
            RGBData.Add("0,129,31", 104);
            RGBData.Add("86,129,96", 105);
            RGBData.Add("0,104,25", 106);
            RGBData.Add("69,104,78", 107);
            RGBData.Add("0,79,19", 108);
            RGBData.Add("53,79,59", 109);
            RGBData.Add("0,255,127", 110);
            RGBData.Add("170,255,212", 111);
            RGBData.Add("0,189,94", 112);
            RGBData.Add("126,189,157", 113);
            RGBData.Add("0,129,64", 114);
            RGBData.Add("86,129,107", 115);
            RGBData.Add("0,104,52", 116);
            RGBData.Add("69,104,86", 117);
            RGBData.Add("0,79,39", 118);
            RGBData.Add("53,79,66", 119);
            RGBData.Add("0,255,191", 120);
            RGBData.Add("170,255,234", 121);
            RGBData.Add("0,189,141", 122);
            RGBData.Add("126,189,173", 123);
            RGBData.Add("0,129,96", 124);
            RGBData.Add("86,129,118", 125);
            RGBData.Add("0,104,78", 126);
            RGBData.Add("69,104,95", 127);
            RGBData.Add("0,79,59", 128);
            RGBData.Add("53,79,73", 129);
            RGBData.Add("0,255,255", 130);
            RGBData.Add("170,255,255", 131);
            RGBData.Add("0,189,189", 132);
            RGBData.Add("126,189,189", 133);
            RGBData.Add("0,129,129", 134);
            RGBData.Add("86,129,129", 135);
            RGBData.Add("0,104,104", 136);
            RGBData.Add("69,104,104", 137);
            RGBData.Add("0,79,79", 138);
            RGBData.Add("53,79,79", 139);
            RGBData.Add("0,191,255", 140);
            RGBData.Add("170,234,255", 141);
            RGBData.Add("0,141,189", 142);
            RGBData.Add("126,173,189", 143);
            RGBData.Add("0,96,129", 144);
            RGBData.Add("86,118,129", 145);
            RGBData.Add("0,78,104", 146);
            RGBData.Add("69,95,104", 147);
            RGBData.Add("0,59,79", 148);
            RGBData.Add("53,73,79", 149);
            RGBData.Add("0,127,255", 150);
            RGBData.Add("170,212,255", 151);
            RGBData.Add("0,94,189", 152);
            RGBData.Add("126,157,189", 153);
            RGBData.Add("0,64,129", 154);
            RGBData.Add("86,107,129", 155);
            RGBData.Add("0,52,104", 156);
            RGBData.Add("69,86,104", 157);
            RGBData.Add("0,39,79", 158);
            RGBData.Add("53,66,79", 159);
            RGBData.Add("0,63,255", 160);
            RGBData.Add("170,191,255", 161);
            RGBData.Add("0,46,189", 162);
            RGBData.Add("126,141,189", 163);
            RGBData.Add("0,31,129", 164);
            RGBData.Add("86,96,129", 165);
            RGBData.Add("0,25,104", 166);
            RGBData.Add("69,78,104", 167);
            RGBData.Add("0,19,79", 168);
            RGBData.Add("53,59,79", 169);
            RGBData.Add("0,0,255", 170);
            RGBData.Add("170,170,255", 171);
            RGBData.Add("0,0,189", 172);
            RGBData.Add("126,126,189", 173);
            RGBData.Add("0,0,129", 174);
            RGBData.Add("86,86,129", 175);
            RGBData.Add("0,0,104", 176);
            RGBData.Add("69,69,104", 177);
            RGBData.Add("0,0,79", 178);
            RGBData.Add("53,53,79", 179);
            RGBData.Add("63,0,255", 180);
            RGBData.Add("191,170,255", 181);
            RGBData.Add("46,0,189", 182);
            RGBData.Add("141,126,189", 183);
            RGBData.Add("31,0,129", 184);
            RGBData.Add("96,86,129", 185);
            RGBData.Add("25,0,104", 186);
            RGBData.Add("78,69,104", 187);
            RGBData.Add("19,0,79", 188);
            RGBData.Add("59,53,79", 189);
            RGBData.Add("127,0,255", 190);
            RGBData.Add("212,170,255", 191);
            RGBData.Add("94,0,189", 192);
            RGBData.Add("157,126,189", 193);
            RGBData.Add("64,0,129", 194);
            RGBData.Add("107,86,129", 195);
            RGBData.Add("52,0,104", 196);
            RGBData.Add("86,69,104", 197);
            RGBData.Add("39,0,79", 198);
            RGBData.Add("66,53,79", 199);
            RGBData.Add("191,0,255", 200);
            RGBData.Add("234,170,255", 201);
            RGBData.Add("141,0,189", 202);
            RGBData.Add("173,126,189", 203);
            RGBData.Add("96,0,129", 204);
            RGBData.Add("118,86,129", 205);
            RGBData.Add("78,0,104", 206);
            RGBData.Add("95,69,104", 207);
            RGBData.Add("59,0,79", 208);
            RGBData.Add("73,53,79", 209);
            RGBData.Add("255,0,255", 210);
            RGBData.Add("255,170,255", 211);
            RGBData.Add("189,0,189", 212);
            RGBData.Add("189,126,189", 213);
            RGBData.Add("129,0,129", 214);
            RGBData.Add("129,86,129", 215);
            RGBData.Add("104,0,104", 216);
            RGBData.Add("104,69,104", 217);
            RGBData.Add("79,0,79", 218);
            RGBData.Add("79,53,79", 219);
            RGBData.Add("255,0,191", 220);
            RGBData.Add("255,170,234", 221);
            RGBData.Add("189,0,141", 222);
            RGBData.Add("189,126,173", 223);
            RGBData.Add("129,0,96", 224);
            RGBData.Add("129,86,118", 225);
            RGBData.Add("104,0,78", 226);
            RGBData.Add("104,69,95", 227);
            RGBData.Add("79,0,59", 228);
            RGBData.Add("79,53,73", 229);
            RGBData.Add("255,0,127", 230);
            RGBData.Add("255,170,212", 231);
            RGBData.Add("189,0,94", 232);
            RGBData.Add("189,126,157", 233);
            RGBData.Add("129,0,64", 234);
            RGBData.Add("129,86,107", 235);
            RGBData.Add("104,0,52", 236);
            RGBData.Add("104,69,86", 237);
            RGBData.Add("79,0,39", 238);
            RGBData.Add("79,53,66", 239);
            RGBData.Add("255,0,63", 240);
            RGBData.Add("255,170,191", 241);
            RGBData.Add("189,0,46", 242);
            RGBData.Add("189,126,141", 243);
            RGBData.Add("129,0,31", 244);
            RGBData.Add("129,86,96", 245);
            RGBData.Add("104,0,25", 246);
            RGBData.Add("104,69,78", 247);
            RGBData.Add("79,0,19", 248);
            RGBData.Add("79,53,59", 249);
            // Keys are matched as whole strings, not ranges. "130,130,130" gives 253 and
            // "128,128,128" gives 9, but "129,129,129" matches nothing.
            RGBData.Add("51,51,51", 250);
            RGBData.Add("80,80,80", 251);
            RGBData.Add("105,105,105", 252);
            RGBData.Add("130,130,130", 253);
            RGBData.Add("190,190,190", 254);
            // Never the result of a lookup, because "255,255,255" is found first in RGBDataPrimary
            // as 7. ColorData still returns white for index 255.
            RGBData.Add("255,255,255", 255);
        }
    }
}
