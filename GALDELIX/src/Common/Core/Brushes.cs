/*
 * Holds the app's shared colour brushes as static read-only properties over mutable fields, plus a
 * dictionary of alpha variants that GetOpacity fills on demand. The brushes come into being
 * uncoloured. Update writes each fixed ARGB value into them, recolours four scroll bar thumb
 * entries in the application resources, and then resets every cached variant to the ARGB encoded
 * in its key. ReinitializeLibrary replaces the palette fields with new uncoloured instances, so
 * the working order is ReinitializeLibrary when needed, then Update. GetOpacity writes keys in the
 * same "A_R_G_B" form that Update splits and parses, which ties those two methods together.
 */
using System;
using System.Collections.Generic;
using Windows.UI;
using Windows.UI.Xaml.Media;

namespace GALDELIX.Common.Core
{
    /// <summary>
    /// Static holder for the app's shared palette of SolidColorBrush instances, plus a cache of
    /// alpha-adjusted copies. Controls that bind to these properties share the same brush objects.
    /// Changing a brush's Color therefore repaints every user at once.
    /// </summary>
    public static class Brushes
    {
        /// <summary>
        /// Writes the colour into every palette brush and into the four scroll bar thumb theme
        /// brushes. It then re-applies the colour of every brush cached by GetOpacity. The fields
        /// start as new SolidColorBrush() with no colour set, so they draw nothing visible until
        /// this runs. Call it after ReinitializeLibrary too, because that method creates fresh
        /// brushes without colouring them. The scroll bar lines cast Application.Current.Resources
        /// entries to SolidColorBrush, so each key must exist as a SolidColorBrush when this runs.
        /// The thumb's background and border get the same RGB value (201,205,209), and its
        /// pointer-over background and border share 191,195,199.
        /// </summary>
        public static void Update()
        {
            // For three-part names the numbers are R_G_B and alpha is 255. Keep each name and its
            // FromArgb arguments in step when editing, since callers pick a colour by its name.
            _VK_White.Color = Color.FromArgb((byte)255, (byte)255, (byte)255, (byte)255);
            // VK_Black and VK_Transparent share RGB 0,0,0 and differ only in alpha. GetOpacity
            // therefore builds the same key from either one: alpha 51 on VK_Black or on
            // VK_Transparent gives "51_0_0_0" in both cases and returns one shared cached brush.
            _VK_Black.Color = Color.FromArgb((byte)255, (byte)0, (byte)0, (byte)0);
            // With alpha 0 this brush paints nothing. In XAML, an element whose background is a
            // fully transparent brush still takes part in hit-testing, which a null background
            // does not.
            _VK_Transparent.Color = Color.FromArgb((byte)0, (byte)0, (byte)0, (byte)0);
            // R, G and B are equal here, which makes this a neutral grey. The same holds for the
            // 170, 183, 195, 204, 217, 229, 234, 235, 240, 20 and 31 triples below.
            _VK_102_102_102.Color = Color.FromArgb((byte)255, (byte)102, (byte)102, (byte)102);
            // Nothing parses palette names; only these FromArgb arguments decide what is drawn.
            // Renaming a field or property changes no colour. A name whose numbers drift from its
            // arguments will mislead every caller that chose it by name.
            _VK_108_130_166.Color = Color.FromArgb((byte)255, (byte)108, (byte)130, (byte)166);
            _VK_115_120_128.Color = Color.FromArgb((byte)255, (byte)115, (byte)120, (byte)128);
            // Red exceeds blue here (122 against 77), unlike most neighbouring entries, where blue
            // is the largest channel. 161_145_112 and 244_235_213 follow the same pattern.
            _VK_122_107_77.Color = Color.FromArgb((byte)255, (byte)122, (byte)107, (byte)77);
            _VK_129_133_138.Color = Color.FromArgb((byte)255, (byte)129, (byte)133, (byte)138);
            _VK_139_143_148.Color = Color.FromArgb((byte)255, (byte)139, (byte)143, (byte)148);
            // 139_143_148 and 139_155_173 share red 139 but are separate brushes, so changing one
            // never alters the other.
            _VK_139_155_173.Color = Color.FromArgb((byte)255, (byte)139, (byte)155, (byte)173);
            _VK_157_162_168.Color = Color.FromArgb((byte)255, (byte)157, (byte)162, (byte)168);
            // VK_102_157_167_178 and VK_51_157_167_178 further down use this same RGB. They are
            // set by their own lines, so editing the numbers here leaves those two unchanged, and
            // they must be edited alongside it.
            _VK_157_167_178.Color = Color.FromArgb((byte)255, (byte)157, (byte)167, (byte)178);
            _VK_161_145_112.Color = Color.FromArgb((byte)255, (byte)161, (byte)145, (byte)112);
            _VK_170_170_170.Color = Color.FromArgb((byte)255, (byte)170, (byte)170, (byte)170);
            _VK_173_178_184.Color = Color.FromArgb((byte)255, (byte)173, (byte)178, (byte)184);
            // The channels step by 2 (180, 182, 184), so this is close to grey but not
            // equal-channel, and GetOpacity keys built from it keep all three distinct values.
            _VK_180_182_184.Color = Color.FromArgb((byte)255, (byte)180, (byte)182, (byte)184);
            _VK_183_183_183.Color = Color.FromArgb((byte)255, (byte)183, (byte)183, (byte)183);
            // 184_206_229 and 188_205_224 sit only 4, 1 and 5 units apart per channel, yet callers
            // get two distinct objects that Update colours separately.
            _VK_184_206_229.Color = Color.FromArgb((byte)255, (byte)184, (byte)206, (byte)229);
            _VK_188_205_224.Color = Color.FromArgb((byte)255, (byte)188, (byte)205, (byte)224);
            _VK_192_196_199.Color = Color.FromArgb((byte)255, (byte)192, (byte)196, (byte)199);
            _VK_195_195_195.Color = Color.FromArgb((byte)255, (byte)195, (byte)195, (byte)195);
            _VK_195_203_212.Color = Color.FromArgb((byte)255, (byte)195, (byte)203, (byte)212);
            // This RGB also appears in VK_102_196_200_204 and VK_51_196_200_204. As with
            // 157_167_178, those lines carry their own copy of the numbers.
            _VK_196_200_204.Color = Color.FromArgb((byte)255, (byte)196, (byte)200, (byte)204);
            // The list is ordered mostly by name as text rather than by value, which is why
            // 20_20_20 follows 196_200_204. Each assignment stands alone, so the order has no
            // effect on the result.
            _VK_20_20_20.Color = Color.FromArgb((byte)255, (byte)20, (byte)20, (byte)20);
            _VK_201_207_214.Color = Color.FromArgb((byte)255, (byte)201, (byte)207, (byte)214);
            _VK_204_204_204.Color = Color.FromArgb((byte)255, (byte)204, (byte)204, (byte)204);
            _VK_206_210_214.Color = Color.FromArgb((byte)255, (byte)206, (byte)210, (byte)214);
            _VK_210_213_217.Color = Color.FromArgb((byte)255, (byte)210, (byte)213, (byte)217);
            _VK_210_226_245.Color = Color.FromArgb((byte)255, (byte)210, (byte)226, (byte)245);
            _VK_215_216_218.Color = Color.FromArgb((byte)255, (byte)215, (byte)216, (byte)218);
            _VK_217_217_217.Color = Color.FromArgb((byte)255, (byte)217, (byte)217, (byte)217);
            _VK_217_217_222.Color = Color.FromArgb((byte)255, (byte)217, (byte)217, (byte)222);
            // 218_223_229, 218_225_232 and 218_227_237 keep red at 218 and step green and blue
            // upward. They remain three independent brushes.
            _VK_218_223_229.Color = Color.FromArgb((byte)255, (byte)218, (byte)223, (byte)229);
            _VK_218_225_232.Color = Color.FromArgb((byte)255, (byte)218, (byte)225, (byte)232);
            _VK_218_227_237.Color = Color.FromArgb((byte)255, (byte)218, (byte)227, (byte)237);
            _VK_221_228_235.Color = Color.FromArgb((byte)255, (byte)221, (byte)228, (byte)235);
            _VK_225_227_230.Color = Color.FromArgb((byte)255, (byte)225, (byte)227, (byte)230);
            _VK_225_230_235.Color = Color.FromArgb((byte)255, (byte)225, (byte)230, (byte)235);
            _VK_225_231_237.Color = Color.FromArgb((byte)255, (byte)225, (byte)231, (byte)237);
            _VK_225_236_248.Color = Color.FromArgb((byte)255, (byte)225, (byte)236, (byte)248);
            // The channels differ by one each (227, 228, 229). That is nearly grey, but a
            // GetOpacity key from it will never match one built from an equal-channel grey.
            _VK_227_228_229.Color = Color.FromArgb((byte)255, (byte)227, (byte)228, (byte)229);
            _VK_227_230_232.Color = Color.FromArgb((byte)255, (byte)227, (byte)230, (byte)232);
            _VK_228_231_235.Color = Color.FromArgb((byte)255, (byte)228, (byte)231, (byte)235);
            _VK_228_232_237.Color = Color.FromArgb((byte)255, (byte)228, (byte)232, (byte)237);
            _VK_229_229_229.Color = Color.FromArgb((byte)255, (byte)229, (byte)229, (byte)229);
            _VK_230_231_232.Color = Color.FromArgb((byte)255, (byte)230, (byte)231, (byte)232);
            _VK_231_234_237.Color = Color.FromArgb((byte)255, (byte)231, (byte)234, (byte)237);
            _VK_232_233_235.Color = Color.FromArgb((byte)255, (byte)232, (byte)233, (byte)235);
            _VK_233_237_242.Color = Color.FromArgb((byte)255, (byte)233, (byte)237, (byte)242);
            _VK_234_234_234.Color = Color.FromArgb((byte)255, (byte)234, (byte)234, (byte)234);
            _VK_235_235_235.Color = Color.FromArgb((byte)255, (byte)235, (byte)235, (byte)235);
            _VK_235_237_240.Color = Color.FromArgb((byte)255, (byte)235, (byte)237, (byte)240);
            // Red dominates here: 235 against 94 on green and blue, about 2.5 times. 244_99_100
            // below has a similar ratio, with green and blue one apart.
            _VK_235_94_94.Color = Color.FromArgb((byte)255, (byte)235, (byte)94, (byte)94);
            _VK_237_241_245.Color = Color.FromArgb((byte)255, (byte)237, (byte)241, (byte)245);
            _VK_237_242_247.Color = Color.FromArgb((byte)255, (byte)237, (byte)242, (byte)247);
            // 29_33_36, 93_104_117 and 207_213_220 break the text order at this point, and the
            // property list places them differently again. When adding or removing a colour, find
            // it by its name rather than by its position.
            _VK_29_33_36.Color = Color.FromArgb((byte)255, (byte)29, (byte)33, (byte)36);
            _VK_93_104_117.Color = Color.FromArgb((byte)255, (byte)93, (byte)104, (byte)117);
            _VK_207_213_220.Color = Color.FromArgb((byte)255, (byte)207, (byte)213, (byte)220);
            _VK_239_241_243.Color = Color.FromArgb((byte)255, (byte)239, (byte)241, (byte)243);
            _VK_240_240_240.Color = Color.FromArgb((byte)255, (byte)240, (byte)240, (byte)240);
            _VK_240_242_245.Color = Color.FromArgb((byte)255, (byte)240, (byte)242, (byte)245);
            _VK_242_243_245.Color = Color.FromArgb((byte)255, (byte)242, (byte)243, (byte)245);
            _VK_244_235_213.Color = Color.FromArgb((byte)255, (byte)244, (byte)235, (byte)213);
            _VK_244_99_100.Color = Color.FromArgb((byte)255, (byte)244, (byte)99, (byte)100);
            _VK_245_246_247.Color = Color.FromArgb((byte)255, (byte)245, (byte)246, (byte)247);
            _VK_245_246_250.Color = Color.FromArgb((byte)255, (byte)245, (byte)246, (byte)250);
            _VK_245_247_250.Color = Color.FromArgb((byte)255, (byte)245, (byte)247, (byte)250);
            _VK_247_248_250.Color = Color.FromArgb((byte)255, (byte)247, (byte)248, (byte)250);
            _VK_247_250_252.Color = Color.FromArgb((byte)255, (byte)247, (byte)250, (byte)252);
            _VK_250_251_252.Color = Color.FromArgb((byte)255, (byte)250, (byte)251, (byte)252);
            // Blue here is 255, the top of the byte range. FromArgb takes bytes, so every channel
            // in these lines stays within 0 to 255.
            _VK_250_252_255.Color = Color.FromArgb((byte)255, (byte)250, (byte)252, (byte)255);
            // 31_31_31 and 20_20_20 are both dark equal-channel greys, 11 apart per channel.
            _VK_31_31_31.Color = Color.FromArgb((byte)255, (byte)31, (byte)31, (byte)31);
            _VK_41_51_64.Color = Color.FromArgb((byte)255, (byte)41, (byte)51, (byte)64);
            _VK_45_56_69.Color = Color.FromArgb((byte)255, (byte)45, (byte)56, (byte)69);
            // 46_48_51 and 46_58_71 share red 46 but differ by 10 in green and by 20 in blue.
            _VK_46_48_51.Color = Color.FromArgb((byte)255, (byte)46, (byte)48, (byte)51);
            _VK_46_58_71.Color = Color.FromArgb((byte)255, (byte)46, (byte)58, (byte)71);
            _VK_50_62_77.Color = Color.FromArgb((byte)255, (byte)50, (byte)62, (byte)77);
            _VK_53_66_82.Color = Color.FromArgb((byte)255, (byte)53, (byte)66, (byte)82);
            _VK_58_72_89.Color = Color.FromArgb((byte)255, (byte)58, (byte)72, (byte)89);
            // 6_10_15 is close to black but not equal to it, so its GetOpacity keys differ from
            // VK_Black's. Alpha 51 gives "51_6_10_15" against "51_0_0_0", and each gets its own
            // cache entry.
            _VK_6_10_15.Color = Color.FromArgb((byte)255, (byte)6, (byte)10, (byte)15);
            _VK_60_99_143.Color = Color.FromArgb((byte)255, (byte)60, (byte)99, (byte)143);
            _VK_62_102_148.Color = Color.FromArgb((byte)255, (byte)62, (byte)102, (byte)148);
            _VK_64_106_153.Color = Color.FromArgb((byte)255, (byte)64, (byte)106, (byte)153);
            _VK_66_79_97.Color = Color.FromArgb((byte)255, (byte)66, (byte)79, (byte)97);
            _VK_67_88_112.Color = Color.FromArgb((byte)255, (byte)67, (byte)88, (byte)112);
            _VK_70_104_140.Color = Color.FromArgb((byte)255, (byte)70, (byte)104, (byte)140);
            _VK_71_116_168.Color = Color.FromArgb((byte)255, (byte)71, (byte)116, (byte)168);
            // 71_116_168 and 71_116_176 differ only in blue, by 8. A caller picking the wrong one
            // gets a barely different shade and no error.
            _VK_71_116_176.Color = Color.FromArgb((byte)255, (byte)71, (byte)116, (byte)176);
            _VK_71_138_214.Color = Color.FromArgb((byte)255, (byte)71, (byte)138, (byte)214);
            _VK_73_120_173.Color = Color.FromArgb((byte)255, (byte)73, (byte)120, (byte)173);
            _VK_77_109_148.Color = Color.FromArgb((byte)255, (byte)77, (byte)109, (byte)148);
            _VK_78_91_106.Color = Color.FromArgb((byte)255, (byte)78, (byte)91, (byte)106);
            _VK_79_121_184.Color = Color.FromArgb((byte)255, (byte)79, (byte)121, (byte)184);
            // VK_51_81_100_122 below repeats this RGB at alpha 51 in its own line, so a change
            // here does not carry over to it.
            _VK_81_100_122.Color = Color.FromArgb((byte)255, (byte)81, (byte)100, (byte)122);
            _VK_83_103_128.Color = Color.FromArgb((byte)255, (byte)83, (byte)103, (byte)128);
            _VK_83_128_194.Color = Color.FromArgb((byte)255, (byte)83, (byte)128, (byte)194);
            _VK_86_98_112.Color = Color.FromArgb((byte)255, (byte)86, (byte)98, (byte)112);
            // This RGB appears twice more below, at alpha 204 and 51. GetOpacity on this brush
            // with alpha 51 yields key "51_87_127_173" and a cached brush with the same colour as
            // VK_51_87_127_173, but it is a different object.
            _VK_87_127_173.Color = Color.FromArgb((byte)255, (byte)87, (byte)127, (byte)173);
            _VK_88_133_184.Color = Color.FromArgb((byte)255, (byte)88, (byte)133, (byte)184);
            _VK_89_131_179.Color = Color.FromArgb((byte)255, (byte)89, (byte)131, (byte)179);
            _VK_93_128_168.Color = Color.FromArgb((byte)255, (byte)93, (byte)128, (byte)168);
            _VK_94_105_119.Color = Color.FromArgb((byte)255, (byte)94, (byte)105, (byte)119);
            _VK_96_129_166.Color = Color.FromArgb((byte)255, (byte)96, (byte)129, (byte)166);
            // This is the last of the opaque entries. Every line above, apart from VK_Transparent,
            // uses alpha 255.
            _VK_99_146_199.Color = Color.FromArgb((byte)255, (byte)99, (byte)146, (byte)199);
            // From here on, names have four parts in A_R_G_B order, so the first number is the
            // alpha. For example, 51/255 = 0.2 opacity, 102 gives 0.4, 153 gives 0.6 and 204 gives
            // 0.8. Likewise 26 is about 0.1, 38 about 0.15 and 76 about 0.3. VK_51_87_127_173 is
            // therefore VK_87_127_173 at 20% opacity.
            _VK_102_157_167_178.Color = Color.FromArgb((byte)102, (byte)157, (byte)167, (byte)178);
            // This is VK_196_200_204 at 102/255 = 0.4 opacity. Its RGB is written out here rather
            // than read from that brush, so the two match only while both lines agree.
            _VK_102_196_200_204.Color = Color.FromArgb((byte)102, (byte)196, (byte)200, (byte)204);
            // Over an opaque black background, white at alpha 153 blends to 255 × 153/255 = 153
            // per channel. Over other backgrounds, the result depends on what lies beneath.
            _VK_153_255_255_255.Color = Color.FromArgb((byte)153, (byte)255, (byte)255, (byte)255);
            // Over opaque white, this blends to 255 − 26 = 229 on each channel, the same shade as
            // VK_229_229_229. Over any other background the two differ.
            _VK_26_0_0_0.Color = Color.FromArgb((byte)26, (byte)0, (byte)0, (byte)0);
            // Over opaque white, 0.8 of 87,127,173 plus 0.2 of 255 gives about 121,153,189.
            _VK_204_87_127_173.Color = Color.FromArgb((byte)204, (byte)87, (byte)127, (byte)173);
            // Over opaque white, black at alpha 38 blends to 255 − 38 = 217 per channel, matching
            // VK_217_217_217 only on that background.
            _VK_38_0_0_0.Color = Color.FromArgb((byte)38, (byte)0, (byte)0, (byte)0);
            // Over opaque black, white at alpha 38 gives 38 per channel. Over opaque white it
            // changes nothing visible.
            _VK_38_255_255_255.Color = Color.FromArgb((byte)38, (byte)255, (byte)255, (byte)255);
            // Over opaque white, this gives 255 − 51 = 204 per channel, the shade of
            // VK_204_204_204 on that background.
            _VK_51_0_0_0.Color = Color.FromArgb((byte)51, (byte)0, (byte)0, (byte)0);
            // This shares its RGB with VK_157_167_178 and VK_102_157_167_178. At alpha 51 over
            // opaque white it blends to about 235,237,240.
            _VK_51_157_167_178.Color = Color.FromArgb((byte)51, (byte)157, (byte)167, (byte)178);
            // At alpha 51 over opaque white, 0.2 of 196,200,204 plus 0.8 of 255 gives about
            // 243,244,245.
            _VK_51_196_200_204.Color = Color.FromArgb((byte)51, (byte)196, (byte)200, (byte)204);
            // Over opaque white this blends to about 220,224,228, from 0.2 of 81,100,122 plus 204
            // on each channel.
            _VK_51_81_100_122.Color = Color.FromArgb((byte)51, (byte)81, (byte)100, (byte)122);
            // This is VK_87_127_173 at alpha 51. A GetOpacity(51) call on that brush returns a
            // separate cached object of this same colour, so changing one leaves the other as it
            // is.
            _VK_51_87_127_173.Color = Color.FromArgb((byte)51, (byte)87, (byte)127, (byte)173);
            // Every palette field has its colour once this line has run. If one of the scroll bar
            // lookups or casts that follow throws, Update stops there and the cached GetOpacity
            // brushes are not reset.
            _VK_76_255_255_255.Color = Color.FromArgb((byte)76, (byte)255, (byte)255, (byte)255);

            ((SolidColorBrush)Windows.UI.Xaml.Application.Current.Resources["ScrollBarThumbBackgroundThemeBrush"]).Color = Color.FromArgb((byte)255, (byte)201, (byte)205, (byte)209);
            ((SolidColorBrush)Windows.UI.Xaml.Application.Current.Resources["ScrollBarThumbBorderThemeBrush"]).Color = Color.FromArgb((byte)255, (byte)201, (byte)205, (byte)209);
            ((SolidColorBrush)Windows.UI.Xaml.Application.Current.Resources["ScrollBarThumbPointerOverBackgroundThemeBrush"]).Color = Color.FromArgb((byte)255, (byte)191, (byte)195, (byte)199);
            ((SolidColorBrush)Windows.UI.Xaml.Application.Current.Resources["ScrollBarThumbPointerOverBorderThemeBrush"]).Color = Color.FromArgb((byte)255, (byte)191, (byte)195, (byte)199);

            // The cache keys hold the full ARGB value, so each cached brush can be re-coloured
            // from its key alone. Entries made from a palette brush only reflect that brush's
            // colour at the time GetOpacity was called.
            foreach (var item in dictionary)
            {
                // The keys are built only by GetOpacity as "A_R_G_B", so splitting on '_' always
                // yields four parts.
                string[] cols = item.Key.Split('_');
                // The argument order A, R, G, B matches the key layout written by GetOpacity. If
                // either side changes, byte.Parse will assign the wrong channels or throw.
                item.Value.Color = Color.FromArgb(byte.Parse(cols[0]), byte.Parse(cols[1]), byte.Parse(cols[2]), byte.Parse(cols[3]));
            }
        }
        /// <summary>
        /// Swaps every palette field for a new, uncoloured brush. Objects already handed out keep
        /// pointing at the old instances, and only new reads of the properties see the
        /// replacements. The GetOpacity cache is left as is. Follow this with Update, or the new
        /// brushes stay without a colour.
        /// </summary>
        public static void ReinitializeLibrary()
        {
            // The new brush starts with no Color set, so it is invisible until Update assigns one.
            _VK_White = new SolidColorBrush();
            // Each line replaces the field reference only. The previous brush is neither cleared
            // nor recoloured. Update writes only through the fields, so it never reaches that old
            // brush again, and it keeps its last colour.
            _VK_Black = new SolidColorBrush();
            _VK_Transparent = new SolidColorBrush();
            // This list must name the same fields as Update. A field left out here keeps its
            // current, coloured instance, while a field that Update misses stays uncoloured after
            // a reinit.
            _VK_102_102_102 = new SolidColorBrush();
            _VK_108_130_166 = new SolidColorBrush();
            _VK_115_120_128 = new SolidColorBrush();
            _VK_122_107_77 = new SolidColorBrush();
            _VK_129_133_138 = new SolidColorBrush();
            _VK_139_143_148 = new SolidColorBrush();
            _VK_139_155_173 = new SolidColorBrush();
            _VK_157_162_168 = new SolidColorBrush();
            _VK_157_167_178 = new SolidColorBrush();
            _VK_161_145_112 = new SolidColorBrush();
            _VK_170_170_170 = new SolidColorBrush();
            _VK_173_178_184 = new SolidColorBrush();
            _VK_180_182_184 = new SolidColorBrush();
            _VK_183_183_183 = new SolidColorBrush();
            _VK_184_206_229 = new SolidColorBrush();
            _VK_188_205_224 = new SolidColorBrush();
            _VK_192_196_199 = new SolidColorBrush();
            _VK_195_195_195 = new SolidColorBrush();
            _VK_195_203_212 = new SolidColorBrush();
            _VK_196_200_204 = new SolidColorBrush();
            _VK_20_20_20 = new SolidColorBrush();
            _VK_201_207_214 = new SolidColorBrush();
            _VK_204_204_204 = new SolidColorBrush();
            _VK_206_210_214 = new SolidColorBrush();
            _VK_210_213_217 = new SolidColorBrush();
            _VK_210_226_245 = new SolidColorBrush();
            _VK_215_216_218 = new SolidColorBrush();
            _VK_217_217_217 = new SolidColorBrush();
            _VK_217_217_222 = new SolidColorBrush();
            _VK_218_223_229 = new SolidColorBrush();
            _VK_218_225_232 = new SolidColorBrush();
            _VK_218_227_237 = new SolidColorBrush();
            _VK_221_228_235 = new SolidColorBrush();
            _VK_225_227_230 = new SolidColorBrush();
            _VK_225_230_235 = new SolidColorBrush();
            _VK_225_231_237 = new SolidColorBrush();
            _VK_225_236_248 = new SolidColorBrush();
            _VK_227_228_229 = new SolidColorBrush();
            _VK_227_230_232 = new SolidColorBrush();
            _VK_228_231_235 = new SolidColorBrush();
            _VK_228_232_237 = new SolidColorBrush();
            _VK_229_229_229 = new SolidColorBrush();
            _VK_230_231_232 = new SolidColorBrush();
            _VK_231_234_237 = new SolidColorBrush();
            _VK_232_233_235 = new SolidColorBrush();
            _VK_233_237_242 = new SolidColorBrush();
            _VK_234_234_234 = new SolidColorBrush();
            _VK_235_235_235 = new SolidColorBrush();
            _VK_235_237_240 = new SolidColorBrush();
            _VK_235_94_94 = new SolidColorBrush();
            _VK_237_241_245 = new SolidColorBrush();
            _VK_237_242_247 = new SolidColorBrush();
            // As in Update, 29_33_36, 93_104_117 and 207_213_220 follow 237_242_247 here, unlike
            // the property list.
            _VK_29_33_36 = new SolidColorBrush();
            _VK_93_104_117 = new SolidColorBrush();
            _VK_207_213_220 = new SolidColorBrush();
            _VK_239_241_243 = new SolidColorBrush();
            _VK_240_240_240 = new SolidColorBrush();
            _VK_240_242_245 = new SolidColorBrush();
            _VK_242_243_245 = new SolidColorBrush();
            _VK_244_235_213 = new SolidColorBrush();
            _VK_244_99_100 = new SolidColorBrush();
            _VK_245_246_247 = new SolidColorBrush();
            _VK_245_246_250 = new SolidColorBrush();
            _VK_245_247_250 = new SolidColorBrush();
            _VK_247_248_250 = new SolidColorBrush();
            _VK_247_250_252 = new SolidColorBrush();
            _VK_250_251_252 = new SolidColorBrush();
            _VK_250_252_255 = new SolidColorBrush();
            _VK_31_31_31 = new SolidColorBrush();
            _VK_41_51_64 = new SolidColorBrush();
            _VK_45_56_69 = new SolidColorBrush();
            _VK_46_48_51 = new SolidColorBrush();
            _VK_46_58_71 = new SolidColorBrush();
            _VK_50_62_77 = new SolidColorBrush();
            _VK_53_66_82 = new SolidColorBrush();
            _VK_58_72_89 = new SolidColorBrush();
            _VK_6_10_15 = new SolidColorBrush();
            _VK_60_99_143 = new SolidColorBrush();
            _VK_62_102_148 = new SolidColorBrush();
            _VK_64_106_153 = new SolidColorBrush();
            _VK_66_79_97 = new SolidColorBrush();
            _VK_67_88_112 = new SolidColorBrush();
            _VK_70_104_140 = new SolidColorBrush();
            _VK_71_116_168 = new SolidColorBrush();
            _VK_71_116_176 = new SolidColorBrush();
            _VK_71_138_214 = new SolidColorBrush();
            _VK_73_120_173 = new SolidColorBrush();
            _VK_77_109_148 = new SolidColorBrush();
            _VK_78_91_106 = new SolidColorBrush();
            _VK_79_121_184 = new SolidColorBrush();
            _VK_81_100_122 = new SolidColorBrush();
            _VK_83_103_128 = new SolidColorBrush();
            _VK_83_128_194 = new SolidColorBrush();
            _VK_86_98_112 = new SolidColorBrush();
            _VK_87_127_173 = new SolidColorBrush();
            _VK_88_133_184 = new SolidColorBrush();
            _VK_89_131_179 = new SolidColorBrush();
            _VK_93_128_168 = new SolidColorBrush();
            _VK_94_105_119 = new SolidColorBrush();
            _VK_96_129_166 = new SolidColorBrush();
            _VK_99_146_199 = new SolidColorBrush();
            // The alpha-named fields are replaced the same way. Their alpha, like their RGB, comes
            // back only from Update, because nothing is passed to the constructor.
            _VK_102_157_167_178 = new SolidColorBrush();
            _VK_102_196_200_204 = new SolidColorBrush();
            _VK_153_255_255_255 = new SolidColorBrush();
            _VK_26_0_0_0 = new SolidColorBrush();
            _VK_204_87_127_173 = new SolidColorBrush();
            _VK_38_0_0_0 = new SolidColorBrush();
            _VK_38_255_255_255 = new SolidColorBrush();
            _VK_51_0_0_0 = new SolidColorBrush();
            _VK_51_157_167_178 = new SolidColorBrush();
            _VK_51_196_200_204 = new SolidColorBrush();
            _VK_51_81_100_122 = new SolidColorBrush();
            _VK_51_87_127_173 = new SolidColorBrush();
            // The four scroll bar thumb brushes in the application resources are not replaced
            // here. They keep the colour the last Update gave them.
            _VK_76_255_255_255 = new SolidColorBrush();
        }
        /// <summary>
        /// Each property returns the current field instance, not a copy. A caller that changes its
        /// Color changes it for every other user as well.
        /// </summary>
        public static SolidColorBrush VK_White
        {
            // The getter returns whatever instance the field holds at the moment of the read.
            // Every assignment to these fields in this class uses new SolidColorBrush(), so the
            // result is never null.
            get { return _VK_White; }
        }

        /// <summary>
        /// No property has a setter, so callers can change a shared brush's Color but cannot swap
        /// the instance. Only ReinitializeLibrary does that.
        /// </summary>
        public static SolidColorBrush VK_Black
        {
            get { return _VK_Black; }
        }

        /// <summary>
        /// Before the first Update, this brush holds only whatever Color a new SolidColorBrush
        /// carries by default. After Update it has alpha 0 explicitly.
        /// </summary>
        public static SolidColorBrush VK_Transparent
        {
            get { return _VK_Transparent; }
        }

        public static SolidColorBrush VK_102_102_102
        {
            get { return _VK_102_102_102; }
        }

        public static SolidColorBrush VK_108_130_166
        {
            get { return _VK_108_130_166; }
        }

        public static SolidColorBrush VK_115_120_128
        {
            get { return _VK_115_120_128; }
        }

        public static SolidColorBrush VK_122_107_77
        {
            get { return _VK_122_107_77; }
        }

        public static SolidColorBrush VK_129_133_138
        {
            get { return _VK_129_133_138; }
        }

        public static SolidColorBrush VK_139_143_148
        {
            get { return _VK_139_143_148; }
        }

        public static SolidColorBrush VK_139_155_173
        {
            get { return _VK_139_155_173; }
        }

        public static SolidColorBrush VK_157_162_168
        {
            get { return _VK_157_162_168; }
        }

        /// <summary>
        /// VK_102_157_167_178 and VK_51_157_167_178 expose the same RGB at lower alpha. All three
        /// are distinct objects.
        /// </summary>
        public static SolidColorBrush VK_157_167_178
        {
            get { return _VK_157_167_178; }
        }

        public static SolidColorBrush VK_161_145_112
        {
            get { return _VK_161_145_112; }
        }

        public static SolidColorBrush VK_170_170_170
        {
            get { return _VK_170_170_170; }
        }

        public static SolidColorBrush VK_173_178_184
        {
            get { return _VK_173_178_184; }
        }

        public static SolidColorBrush VK_180_182_184
        {
            get { return _VK_180_182_184; }
        }

        public static SolidColorBrush VK_183_183_183
        {
            get { return _VK_183_183_183; }
        }

        public static SolidColorBrush VK_184_206_229
        {
            get { return _VK_184_206_229; }
        }

        public static SolidColorBrush VK_188_205_224
        {
            get { return _VK_188_205_224; }
        }

        public static SolidColorBrush VK_192_196_199
        {
            get { return _VK_192_196_199; }
        }

        public static SolidColorBrush VK_195_195_195
        {
            get { return _VK_195_195_195; }
        }

        public static SolidColorBrush VK_195_203_212
        {
            get { return _VK_195_203_212; }
        }

        public static SolidColorBrush VK_196_200_204
        {
            get { return _VK_196_200_204; }
        }

        /// <summary>
        /// The properties follow the same text-like order as the fields, so 20_20_20 comes after
        /// 196_200_204 here too.
        /// </summary>
        public static SolidColorBrush VK_20_20_20
        {
            get { return _VK_20_20_20; }
        }

        public static SolidColorBrush VK_201_207_214
        {
            get { return _VK_201_207_214; }
        }

        public static SolidColorBrush VK_204_204_204
        {
            get { return _VK_204_204_204; }
        }

        public static SolidColorBrush VK_206_210_214
        {
            get { return _VK_206_210_214; }
        }

        public static SolidColorBrush VK_210_213_217
        {
            get { return _VK_210_213_217; }
        }

        public static SolidColorBrush VK_210_226_245
        {
            get { return _VK_210_226_245; }
        }

        public static SolidColorBrush VK_215_216_218
        {
            get { return _VK_215_216_218; }
        }

        public static SolidColorBrush VK_217_217_217
        {
            get { return _VK_217_217_217; }
        }

        public static SolidColorBrush VK_217_217_222
        {
            get { return _VK_217_217_222; }
        }

        public static SolidColorBrush VK_218_223_229
        {
            get { return _VK_218_223_229; }
        }

        public static SolidColorBrush VK_218_225_232
        {
            get { return _VK_218_225_232; }
        }

        public static SolidColorBrush VK_218_227_237
        {
            get { return _VK_218_227_237; }
        }

        public static SolidColorBrush VK_221_228_235
        {
            get { return _VK_221_228_235; }
        }

        public static SolidColorBrush VK_225_227_230
        {
            get { return _VK_225_227_230; }
        }

        public static SolidColorBrush VK_225_230_235
        {
            get { return _VK_225_230_235; }
        }

        public static SolidColorBrush VK_225_231_237
        {
            get { return _VK_225_231_237; }
        }

        public static SolidColorBrush VK_225_236_248
        {
            get { return _VK_225_236_248; }
        }

        public static SolidColorBrush VK_227_228_229
        {
            get { return _VK_227_228_229; }
        }

        public static SolidColorBrush VK_227_230_232
        {
            get { return _VK_227_230_232; }
        }

        public static SolidColorBrush VK_228_231_235
        {
            get { return _VK_228_231_235; }
        }

        public static SolidColorBrush VK_228_232_237
        {
            get { return _VK_228_232_237; }
        }

        public static SolidColorBrush VK_229_229_229
        {
            get { return _VK_229_229_229; }
        }

        public static SolidColorBrush VK_230_231_232
        {
            get { return _VK_230_231_232; }
        }

        public static SolidColorBrush VK_231_234_237
        {
            get { return _VK_231_234_237; }
        }

        public static SolidColorBrush VK_232_233_235
        {
            get { return _VK_232_233_235; }
        }

        public static SolidColorBrush VK_233_237_242
        {
            get { return _VK_233_237_242; }
        }

        public static SolidColorBrush VK_234_234_234
        {
            get { return _VK_234_234_234; }
        }

        public static SolidColorBrush VK_235_235_235
        {
            get { return _VK_235_235_235; }
        }

        public static SolidColorBrush VK_235_237_240
        {
            get { return _VK_235_237_240; }
        }

        public static SolidColorBrush VK_235_94_94
        {
            get { return _VK_235_94_94; }
        }

        public static SolidColorBrush VK_237_241_245
        {
            get { return _VK_237_241_245; }
        }

        /// <summary>
        /// Here 29_33_36, 93_104_117 and 207_213_220 come before 237_242_247, whereas Update and
        /// the field list put 237_242_247 first.
        /// </summary>
        public static SolidColorBrush VK_29_33_36
        {
            get { return _VK_29_33_36; }
        }

        public static SolidColorBrush VK_93_104_117
        {
            get { return _VK_93_104_117; }
        }

        public static SolidColorBrush VK_207_213_220
        {
            get { return _VK_207_213_220; }
        }

        public static SolidColorBrush VK_237_242_247
        {
            get { return _VK_237_242_247; }
        }

        public static SolidColorBrush VK_239_241_243
        {
            get { return _VK_239_241_243; }
        }

        public static SolidColorBrush VK_240_240_240
        {
            get { return _VK_240_240_240; }
        }

        public static SolidColorBrush VK_240_242_245
        {
            get { return _VK_240_242_245; }
        }

        public static SolidColorBrush VK_242_243_245
        {
            get { return _VK_242_243_245; }
        }

        public static SolidColorBrush VK_244_235_213
        {
            get { return _VK_244_235_213; }
        }

        public static SolidColorBrush VK_244_99_100
        {
            get { return _VK_244_99_100; }
        }

        public static SolidColorBrush VK_245_246_247
        {
            get { return _VK_245_246_247; }
        }

        public static SolidColorBrush VK_245_246_250
        {
            get { return _VK_245_246_250; }
        }

        public static SolidColorBrush VK_245_247_250
        {
            get { return _VK_245_247_250; }
        }

        public static SolidColorBrush VK_247_248_250
        {
            get { return _VK_247_248_250; }
        }

        public static SolidColorBrush VK_247_250_252
        {
            get { return _VK_247_250_252; }
        }

        public static SolidColorBrush VK_250_251_252
        {
            get { return _VK_250_251_252; }
        }

        public static SolidColorBrush VK_250_252_255
        {
            get { return _VK_250_252_255; }
        }

        public static SolidColorBrush VK_31_31_31
        {
            get { return _VK_31_31_31; }
        }

        public static SolidColorBrush VK_41_51_64
        {
            get { return _VK_41_51_64; }
        }

        public static SolidColorBrush VK_45_56_69
        {
            get { return _VK_45_56_69; }
        }

        public static SolidColorBrush VK_46_48_51
        {
            get { return _VK_46_48_51; }
        }

        public static SolidColorBrush VK_46_58_71
        {
            get { return _VK_46_58_71; }
        }

        public static SolidColorBrush VK_50_62_77
        {
            get { return _VK_50_62_77; }
        }

        public static SolidColorBrush VK_53_66_82
        {
            get { return _VK_53_66_82; }
        }

        public static SolidColorBrush VK_58_72_89
        {
            get { return _VK_58_72_89; }
        }

        public static SolidColorBrush VK_6_10_15
        {
            get { return _VK_6_10_15; }
        }

        public static SolidColorBrush VK_60_99_143
        {
            get { return _VK_60_99_143; }
        }

        public static SolidColorBrush VK_62_102_148
        {
            get { return _VK_62_102_148; }
        }

        public static SolidColorBrush VK_64_106_153
        {
            get { return _VK_64_106_153; }
        }

        public static SolidColorBrush VK_66_79_97
        {
            get { return _VK_66_79_97; }
        }

        public static SolidColorBrush VK_67_88_112
        {
            get { return _VK_67_88_112; }
        }

        public static SolidColorBrush VK_70_104_140
        {
            get { return _VK_70_104_140; }
        }

        public static SolidColorBrush VK_71_116_168
        {
            get { return _VK_71_116_168; }
        }

        public static SolidColorBrush VK_71_116_176
        {
            get { return _VK_71_116_176; }
        }

        public static SolidColorBrush VK_71_138_214
        {
            get { return _VK_71_138_214; }
        }

        public static SolidColorBrush VK_73_120_173
        {
            get { return _VK_73_120_173; }
        }

        public static SolidColorBrush VK_77_109_148
        {
            get { return _VK_77_109_148; }
        }

        public static SolidColorBrush VK_78_91_106
        {
            get { return _VK_78_91_106; }
        }

        public static SolidColorBrush VK_79_121_184
        {
            get { return _VK_79_121_184; }
        }

        public static SolidColorBrush VK_81_100_122
        {
            get { return _VK_81_100_122; }
        }

        public static SolidColorBrush VK_83_103_128
        {
            get { return _VK_83_103_128; }
        }

        public static SolidColorBrush VK_83_128_194
        {
            get { return _VK_83_128_194; }
        }

        public static SolidColorBrush VK_86_98_112
        {
            get { return _VK_86_98_112; }
        }

        /// <summary>
        /// Three brushes share this RGB: this one, VK_204_87_127_173 and VK_51_87_127_173. Because
        /// GetOpacity extends SolidColorBrush, VK_87_127_173.GetOpacity(153) is also valid and
        /// returns a cached brush keyed "153_87_127_173".
        /// </summary>
        public static SolidColorBrush VK_87_127_173
        {
            get { return _VK_87_127_173; }
        }

        public static SolidColorBrush VK_88_133_184
        {
            get { return _VK_88_133_184; }
        }

        public static SolidColorBrush VK_89_131_179
        {
            get { return _VK_89_131_179; }
        }

        public static SolidColorBrush VK_93_128_168
        {
            get { return _VK_93_128_168; }
        }

        public static SolidColorBrush VK_94_105_119
        {
            get { return _VK_94_105_119; }
        }

        public static SolidColorBrush VK_96_129_166
        {
            get { return _VK_96_129_166; }
        }

        public static SolidColorBrush VK_99_146_199
        {
            get { return _VK_99_146_199; }
        }

        /// <summary>
        /// Update recolours the alpha-named brushes through their fields, while GetOpacity results
        /// are recoloured from their keys. Both kinds are painted after Update, but
        /// ReinitializeLibrary replaces only the field ones.
        /// </summary>
        public static SolidColorBrush VK_102_157_167_178
        {
            get { return _VK_102_157_167_178; }
        }

        public static SolidColorBrush VK_102_196_200_204
        {
            get { return _VK_102_196_200_204; }
        }

        /// <summary>
        /// The 255_255_255 variants at alpha 153, 76 and 38 are white at falling alpha. GetOpacity
        /// on VK_White with alpha 153 returns a cached brush under key "153_255_255_255" that has
        /// this colour but is a distinct object.
        /// </summary>
        public static SolidColorBrush VK_153_255_255_255
        {
            get { return _VK_153_255_255_255; }
        }

        public static SolidColorBrush VK_26_0_0_0
        {
            get { return _VK_26_0_0_0; }
        }

        public static SolidColorBrush VK_204_87_127_173
        {
            get { return _VK_204_87_127_173; }
        }

        public static SolidColorBrush VK_38_0_0_0
        {
            get { return _VK_38_0_0_0; }
        }

        public static SolidColorBrush VK_38_255_255_255
        {
            get { return _VK_38_255_255_255; }
        }

        public static SolidColorBrush VK_51_0_0_0
        {
            get { return _VK_51_0_0_0; }
        }

        public static SolidColorBrush VK_51_157_167_178
        {
            get { return _VK_51_157_167_178; }
        }

        public static SolidColorBrush VK_51_196_200_204
        {
            get { return _VK_51_196_200_204; }
        }

        public static SolidColorBrush VK_51_81_100_122
        {
            get { return _VK_51_81_100_122; }
        }

        public static SolidColorBrush VK_51_87_127_173
        {
            get { return _VK_51_87_127_173; }
        }

        public static SolidColorBrush VK_76_255_255_255
        {
            // This is the last palette property. For an alpha not listed here, GetOpacity is the
            // way to get one.
            get { return _VK_76_255_255_255; }
        }

        /// <summary>
        /// Returns a brush with b's RGB and the given alpha, creating it once per ARGB combination
        /// and reusing it afterwards. Only b's current Color is used; the brush object itself is
        /// not kept. A null b throws when b.Color is read. The cache only grows, and nothing here
        /// ever removes an entry. SolidColorBrush is a XAML dependency object, so this should be
        /// called on the UI thread. The Dictionary is also not synchronised.
        /// </summary>
        public static SolidColorBrush GetOpacity(this SolidColorBrush b, byte alpha)
        {
            // Key layout is alpha first, then R, G, B, joined by '_' in decimal. For example,
            // alpha 128 on 87,127,173 gives "128_87_127_173". Update parses exactly this layout.
            String key = alpha + "_" + b.Color.R + "_" + b.Color.G + "_" + b.Color.B;
            // Two calls with the same alpha and colour return the same instance, even if they come
            // from different source brushes. Changing the returned brush's Color affects every
            // caller that received it.
            if (dictionary.ContainsKey(key))
            {
                // A hit returns the stored brush with whatever Color it holds now. If a caller
                // changed that colour, the change stays until the next Update writes the key's
                // ARGB back over it.
                return dictionary[key];
            }
            else
            {
                // The cached brush is a separate object. Later edits to b's colour do not flow
                // into it, except through the key-based re-apply in Update.
                SolidColorBrush newBrush = new SolidColorBrush(Color.FromArgb(alpha, b.Color.R, b.Color.G, b.Color.B));
                // From here on the brush belongs to the set that Update recolours from its key,
                // and it stays in the cache for the life of the type.
                dictionary.Add(key, newBrush);
                // Unlike the palette fields, this brush has its colour from construction, so it
                // draws correctly even if Update never runs again.
                return newBrush;
            }
        }

        /// <summary>
        /// The backing fields are created when the type is first used. They carry no colour until
        /// Update runs.
        /// </summary>
        static SolidColorBrush _VK_White = new SolidColorBrush();
        /// <summary>
        /// Static field initialisers run in declaration order, but none of them reads another
        /// field, so the order of these lines has no effect.
        /// </summary>
        static SolidColorBrush _VK_Black = new SolidColorBrush();
        /// <summary>
        /// These fields are not readonly because ReinitializeLibrary assigns new instances to them.
        /// </summary>
        static SolidColorBrush _VK_Transparent = new SolidColorBrush();
        static SolidColorBrush _VK_102_102_102 = new SolidColorBrush();
        static SolidColorBrush _VK_108_130_166 = new SolidColorBrush();
        static SolidColorBrush _VK_115_120_128 = new SolidColorBrush();
        static SolidColorBrush _VK_122_107_77 = new SolidColorBrush();
        static SolidColorBrush _VK_129_133_138 = new SolidColorBrush();
        static SolidColorBrush _VK_139_143_148 = new SolidColorBrush();
        static SolidColorBrush _VK_139_155_173 = new SolidColorBrush();
        static SolidColorBrush _VK_157_162_168 = new SolidColorBrush();
        static SolidColorBrush _VK_157_167_178 = new SolidColorBrush();
        static SolidColorBrush _VK_161_145_112 = new SolidColorBrush();
        static SolidColorBrush _VK_170_170_170 = new SolidColorBrush();
        static SolidColorBrush _VK_173_178_184 = new SolidColorBrush();
        static SolidColorBrush _VK_180_182_184 = new SolidColorBrush();
        static SolidColorBrush _VK_183_183_183 = new SolidColorBrush();
        static SolidColorBrush _VK_184_206_229 = new SolidColorBrush();
        static SolidColorBrush _VK_188_205_224 = new SolidColorBrush();
        static SolidColorBrush _VK_192_196_199 = new SolidColorBrush();
        static SolidColorBrush _VK_195_195_195 = new SolidColorBrush();
        static SolidColorBrush _VK_195_203_212 = new SolidColorBrush();
        static SolidColorBrush _VK_196_200_204 = new SolidColorBrush();
        static SolidColorBrush _VK_20_20_20 = new SolidColorBrush();
        static SolidColorBrush _VK_201_207_214 = new SolidColorBrush();
        static SolidColorBrush _VK_204_204_204 = new SolidColorBrush();
        static SolidColorBrush _VK_206_210_214 = new SolidColorBrush();
        static SolidColorBrush _VK_210_213_217 = new SolidColorBrush();
        static SolidColorBrush _VK_210_226_245 = new SolidColorBrush();
        static SolidColorBrush _VK_215_216_218 = new SolidColorBrush();
        static SolidColorBrush _VK_217_217_217 = new SolidColorBrush();
        static SolidColorBrush _VK_217_217_222 = new SolidColorBrush();
        static SolidColorBrush _VK_218_223_229 = new SolidColorBrush();
        static SolidColorBrush _VK_218_225_232 = new SolidColorBrush();
        static SolidColorBrush _VK_218_227_237 = new SolidColorBrush();
        static SolidColorBrush _VK_221_228_235 = new SolidColorBrush();
        static SolidColorBrush _VK_225_227_230 = new SolidColorBrush();
        static SolidColorBrush _VK_225_230_235 = new SolidColorBrush();
        static SolidColorBrush _VK_225_231_237 = new SolidColorBrush();
        static SolidColorBrush _VK_225_236_248 = new SolidColorBrush();
        static SolidColorBrush _VK_227_228_229 = new SolidColorBrush();
        static SolidColorBrush _VK_227_230_232 = new SolidColorBrush();
        static SolidColorBrush _VK_228_231_235 = new SolidColorBrush();
        static SolidColorBrush _VK_228_232_237 = new SolidColorBrush();
        static SolidColorBrush _VK_229_229_229 = new SolidColorBrush();
        static SolidColorBrush _VK_230_231_232 = new SolidColorBrush();
        static SolidColorBrush _VK_231_234_237 = new SolidColorBrush();
        static SolidColorBrush _VK_232_233_235 = new SolidColorBrush();
        static SolidColorBrush _VK_233_237_242 = new SolidColorBrush();
        static SolidColorBrush _VK_234_234_234 = new SolidColorBrush();
        static SolidColorBrush _VK_235_235_235 = new SolidColorBrush();
        static SolidColorBrush _VK_235_237_240 = new SolidColorBrush();
        static SolidColorBrush _VK_235_94_94 = new SolidColorBrush();
        static SolidColorBrush _VK_237_241_245 = new SolidColorBrush();
        static SolidColorBrush _VK_237_242_247 = new SolidColorBrush();
        static SolidColorBrush _VK_29_33_36 = new SolidColorBrush();
        static SolidColorBrush _VK_93_104_117 = new SolidColorBrush();
        static SolidColorBrush _VK_207_213_220 = new SolidColorBrush();
        static SolidColorBrush _VK_239_241_243 = new SolidColorBrush();
        static SolidColorBrush _VK_240_240_240 = new SolidColorBrush();
        static SolidColorBrush _VK_240_242_245 = new SolidColorBrush();
        static SolidColorBrush _VK_242_243_245 = new SolidColorBrush();
        static SolidColorBrush _VK_244_235_213 = new SolidColorBrush();
        static SolidColorBrush _VK_244_99_100 = new SolidColorBrush();
        static SolidColorBrush _VK_245_246_247 = new SolidColorBrush();
        static SolidColorBrush _VK_245_246_250 = new SolidColorBrush();
        static SolidColorBrush _VK_245_247_250 = new SolidColorBrush();
        static SolidColorBrush _VK_247_248_250 = new SolidColorBrush();
        static SolidColorBrush _VK_247_250_252 = new SolidColorBrush();
        static SolidColorBrush _VK_250_251_252 = new SolidColorBrush();
        static SolidColorBrush _VK_250_252_255 = new SolidColorBrush();
        static SolidColorBrush _VK_31_31_31 = new SolidColorBrush();
        static SolidColorBrush _VK_41_51_64 = new SolidColorBrush();
        static SolidColorBrush _VK_45_56_69 = new SolidColorBrush();
        static SolidColorBrush _VK_46_48_51 = new SolidColorBrush();
        static SolidColorBrush _VK_46_58_71 = new SolidColorBrush();
        static SolidColorBrush _VK_50_62_77 = new SolidColorBrush();
        static SolidColorBrush _VK_53_66_82 = new SolidColorBrush();
        static SolidColorBrush _VK_58_72_89 = new SolidColorBrush();
        static SolidColorBrush _VK_6_10_15 = new SolidColorBrush();
        static SolidColorBrush _VK_60_99_143 = new SolidColorBrush();
        static SolidColorBrush _VK_62_102_148 = new SolidColorBrush();
        static SolidColorBrush _VK_64_106_153 = new SolidColorBrush();
        static SolidColorBrush _VK_66_79_97 = new SolidColorBrush();
        static SolidColorBrush _VK_67_88_112 = new SolidColorBrush();
        static SolidColorBrush _VK_70_104_140 = new SolidColorBrush();
        static SolidColorBrush _VK_71_116_168 = new SolidColorBrush();
        static SolidColorBrush _VK_71_116_176 = new SolidColorBrush();
        static SolidColorBrush _VK_71_138_214 = new SolidColorBrush();
        static SolidColorBrush _VK_73_120_173 = new SolidColorBrush();
        static SolidColorBrush _VK_77_109_148 = new SolidColorBrush();
        static SolidColorBrush _VK_78_91_106 = new SolidColorBrush();
        static SolidColorBrush _VK_79_121_184 = new SolidColorBrush();
        static SolidColorBrush _VK_81_100_122 = new SolidColorBrush();
        static SolidColorBrush _VK_83_103_128 = new SolidColorBrush();
        static SolidColorBrush _VK_83_128_194 = new SolidColorBrush();
        static SolidColorBrush _VK_86_98_112 = new SolidColorBrush();
        static SolidColorBrush _VK_87_127_173 = new SolidColorBrush();
        static SolidColorBrush _VK_88_133_184 = new SolidColorBrush();
        static SolidColorBrush _VK_89_131_179 = new SolidColorBrush();
        static SolidColorBrush _VK_93_128_168 = new SolidColorBrush();
        static SolidColorBrush _VK_94_105_119 = new SolidColorBrush();
        static SolidColorBrush _VK_96_129_166 = new SolidColorBrush();
        static SolidColorBrush _VK_99_146_199 = new SolidColorBrush();
        /// <summary>
        /// The alpha-named fields start like the rest, with no Color at all. The alpha in their
        /// name is applied only by Update.
        /// </summary>
        static SolidColorBrush _VK_102_157_167_178 = new SolidColorBrush();
        static SolidColorBrush _VK_102_196_200_204 = new SolidColorBrush();
        static SolidColorBrush _VK_153_255_255_255 = new SolidColorBrush();
        static SolidColorBrush _VK_26_0_0_0 = new SolidColorBrush();
        static SolidColorBrush _VK_204_87_127_173 = new SolidColorBrush();
        static SolidColorBrush _VK_38_0_0_0 = new SolidColorBrush();
        static SolidColorBrush _VK_38_255_255_255 = new SolidColorBrush();
        static SolidColorBrush _VK_51_0_0_0 = new SolidColorBrush();
        static SolidColorBrush _VK_51_157_167_178 = new SolidColorBrush();
        static SolidColorBrush _VK_51_196_200_204 = new SolidColorBrush();
        static SolidColorBrush _VK_51_81_100_122 = new SolidColorBrush();
        static SolidColorBrush _VK_51_87_127_173 = new SolidColorBrush();
        /// <summary>
        /// The dictionary declared next is initialised in the same type initialisation, so it
        /// already exists by the time Update or GetOpacity runs.
        /// </summary>
        static SolidColorBrush _VK_76_255_255_255 = new SolidColorBrush();
        /// <summary>
        /// Holds the GetOpacity results, keyed "A_R_G_B" in decimal. Update walks this dictionary,
        /// and ReinitializeLibrary leaves it untouched.
        /// </summary>
        static Dictionary<string, SolidColorBrush> dictionary = new Dictionary<string, SolidColorBrush>();
    }
}
