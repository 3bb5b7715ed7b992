/// <summary>
/// Holds a fixed set of PackedValue entries, each built in the constructor from two integers, plus
/// one boolean flag read and written through Enabled. The entries are public readonly fields, so
/// callers can read them after construction but cannot rebind them. The flag is the only field here
/// that callers can reassign later.
/// </summary>
internal sealed class ValueTable
{
  /// <summary>
  /// The entries are assigned in an order unrelated to the numbers in their names; each value is
  /// bound by the field name on its left, not by its position in this list.
  /// </summary>
  public ValueTable()
  {
    // The second argument is 8 on most lines; the others pass values between 0 and 12, and no line
    // passes a negative one.
    this.Entry056 = new PackedValue(1533752083, 8);
    this.Entry092 = new PackedValue(-1954270546, 8);
    this.Entry163 = new PackedValue(-518021161, 3);
    this.Entry020 = new PackedValue(229356504, 8);
    this.Entry084 = new PackedValue(-256825198, 8);
    this.Entry121 = new PackedValue(1383881512, 8);
    this.Entry149 = new PackedValue(1521841453, 8);
    this.Entry211 = new PackedValue(35701416, 8);
    this.Entry175 = new PackedValue(749353689, 8);
    this.Entry035 = new PackedValue(2013284996, 9);
    this.Entry195 = new PackedValue(1233503090, 9);
    this.Entry077 = new PackedValue(510528028, 8);
    this.Entry128 = new PackedValue(18278581, 8);
    this.Entry044 = new PackedValue(710010892, 9);
    this.Entry151 = new PackedValue(369817780, 8);
    this.Entry027 = new PackedValue(860444641, 8);
    this.Entry137 = new PackedValue(-37315015, 8);
    this.Entry057 = new PackedValue(-656362096, 8);
    this.Entry004 = new PackedValue(-1694883806, 8);
    this.Entry059 = new PackedValue(-572419253, 2);
    this.Entry183 = new PackedValue(1701385979, 3);
    this.Entry075 = new PackedValue(1683065359, 8);
    this.Entry001 = new PackedValue(-1130155857, 8);
    this.Entry082 = new PackedValue(-1519685232, 8);
    this.Entry134 = new PackedValue(19631452, 8);
    this.Entry142 = new PackedValue(1438034368, 8);
    this.Entry047 = new PackedValue(506437677, 8);
    this.Entry107 = new PackedValue(423113852, 8);
    this.Entry008 = new PackedValue(-1400179306, 8);
    this.Entry136 = new PackedValue(-1310509843, 8);
    this.Entry140 = new PackedValue(1903342243, 8);
    this.Entry104 = new PackedValue(-1336858459, 8);
    this.Entry070 = new PackedValue(1075794978, 5);
    this.Entry093 = new PackedValue(-868167740, 8);
    this.Entry172 = new PackedValue(-1209228080, 8);
    this.Entry129 = new PackedValue(1629487389, 8);
    this.Entry019 = new PackedValue(357867864, 8);
    this.Entry203 = new PackedValue(1712036210, 8);
    this.Entry051 = new PackedValue(177217968, 8);
    this.Entry173 = new PackedValue(25146595, 2);
    this.Entry071 = new PackedValue(-553443465, 9);
    this.Entry123 = new PackedValue(1141971741, 3);
    this.Entry068 = new PackedValue(976216995, 8);
    this.Entry184 = new PackedValue(1370011989, 9);
    this.Entry133 = new PackedValue(1846375209, 8);
    this.Entry159 = new PackedValue(-693686994, 8);
    this.Entry164 = new PackedValue(-1420415786, 8);
    this.Entry212 = new PackedValue(822638963, 8);
    this.Entry207 = new PackedValue(1352081467, 9);
    this.Entry126 = new PackedValue(1210096480, 8);
    this.Entry189 = new PackedValue(-120803706, 8);
    this.Entry109 = new PackedValue(1594697889, 8);
    this.Entry119 = new PackedValue(2129855931, 8);
    // One of six entries built with a second argument of 0, together with Entry170, Entry146,
    // Entry048, Entry125 and Entry186.
    this.Entry087 = new PackedValue(-502374326, 0);
    this.Entry156 = new PackedValue(1780673024, 8);
    this.Entry088 = new PackedValue(1557258557, 8);
    this.Entry062 = new PackedValue(370290210, 9);
    this.Entry198 = new PackedValue(-1100468989, 8);
    this.Entry081 = new PackedValue(1899976769, 8);
    this.Entry100 = new PackedValue(-1098872607, 9);
    this.Entry096 = new PackedValue(673258456, 8);
    this.Entry032 = new PackedValue(-593932548, 8);
    this.Entry066 = new PackedValue(-297044390, 8);
    this.Entry041 = new PackedValue(-197097120, 8);
    this.Entry204 = new PackedValue(-840898110, 9);
    this.Entry192 = new PackedValue(1914789552, 8);
    this.Entry108 = new PackedValue(2076713996, 3);
    this.Entry026 = new PackedValue(430442465, 9);
    this.Entry045 = new PackedValue(-31073886, 8);
    this.Entry028 = new PackedValue(-1947722052, 8);
    this.Entry046 = new PackedValue(-176484369, 9);
    this.Entry153 = new PackedValue(896992684, 8);
    this.Entry086 = new PackedValue(10775296, 8);
    this.Entry038 = new PackedValue(1029240978, 8);
    this.Entry010 = new PackedValue(1992447182, 8);
    this.Entry037 = new PackedValue(75464342, 8);
    this.Entry116 = new PackedValue(1030571285, 8);
    this.Entry009 = new PackedValue(-1984656595, 8);
    this.Entry188 = new PackedValue(-527027446, 8);
    this.Entry055 = new PackedValue(316384987, 3);
    this.Entry174 = new PackedValue(-1973248236, 8);
    this.Entry170 = new PackedValue(1341070138, 0);
    this.Entry202 = new PackedValue(961091117, 5);
    this.Entry154 = new PackedValue(-429458646, 8);
    this.Entry185 = new PackedValue(-1920692475, 8);
    this.Entry040 = new PackedValue(-284483344, 9);
    this.Entry209 = new PackedValue(610014602, 5);
    this.Entry180 = new PackedValue(1784568867, 8);
    this.Entry110 = new PackedValue(-1802727139, 5);
    this.Entry006 = new PackedValue(1715578199, 8);
    this.Entry074 = new PackedValue(-2071501248, 7);
    this.Entry067 = new PackedValue(185654474, 9);
    this.Entry017 = new PackedValue(2011624371, 9);
    this.Entry090 = new PackedValue(-405805024, 8);
    this.Entry050 = new PackedValue(-2095752442, 9);
    this.Entry210 = new PackedValue(1452595057, 8);
    this.Entry187 = new PackedValue(1139692422, 8);
    this.Entry025 = new PackedValue(1260173362, 9);
    this.Entry101 = new PackedValue(-1049732230, 8);
    this.Entry083 = new PackedValue(-1237944410, 8);
    this.Entry073 = new PackedValue(98250359, 8);
    this.Entry091 = new PackedValue(1228086228, 8);
    this.Entry162 = new PackedValue(1190601213, 8);
    this.Entry022 = new PackedValue(-1077737185, 8);
    this.Entry194 = new PackedValue(-430587656, 3);
    this.Entry079 = new PackedValue(-1218066988, 9);
    this.Entry122 = new PackedValue(259828578, 8);
    this.Entry146 = new PackedValue(163953513, 0);
    this.Entry215 = new PackedValue(-1805768258, 8);
    this.Entry141 = new PackedValue(142972456, 8);
    this.Entry053 = new PackedValue(-1496467347, 8);
    this.Entry013 = new PackedValue(-532096978, 8);
    this.Entry002 = new PackedValue(-1825819702, 8);
    this.Entry160 = new PackedValue(-156551512, 9);
    this.Entry012 = new PackedValue(1091700757, 9);
    this.Entry127 = new PackedValue(-437945920, 8);
    this.Entry036 = new PackedValue(-1799780671, 8);
    this.Entry168 = new PackedValue(-1674430915, 8);
    this.Entry016 = new PackedValue(-617220907, 3);
    this.Entry145 = new PackedValue(-1754669205, 9);
    this.Entry157 = new PackedValue(-1353661539, 8);
    // The only entry built with a second argument of 12, the largest value passed here.
    this.Entry132 = new PackedValue(640266706, 12);
    this.Entry213 = new PackedValue(-727784520, 9);
    this.Entry098 = new PackedValue(938996278, 8);
    this.Entry176 = new PackedValue(-693179228, 8);
    this.Entry097 = new PackedValue(323826331, 8);
    this.Entry113 = new PackedValue(392956449, 9);
    this.Entry095 = new PackedValue(-1315727928, 8);
    this.Entry118 = new PackedValue(-272909875, 8);
    this.Entry076 = new PackedValue(-2043046167, 9);
    this.Entry030 = new PackedValue(-1439491271, 5);
    this.Entry147 = new PackedValue(-340038212, 8);
    this.Entry015 = new PackedValue(-1035728270, 3);
    this.Entry014 = new PackedValue(1375222068, 8);
    this.Entry105 = new PackedValue(495454094, 8);
    this.Entry003 = new PackedValue(-1255787881, 8);
    this.Entry171 = new PackedValue(1302402095, 8);
    this.Entry039 = new PackedValue(-796296607, 8);
    this.Entry072 = new PackedValue(-479664745, 9);
    this.Entry069 = new PackedValue(-1595976202, 8);
    this.Entry179 = new PackedValue(-1058938559, 8);
    this.Entry023 = new PackedValue(-359314013, 8);
    // The only entry built with a second argument of 10.
    this.Entry155 = new PackedValue(1874268958, 10);
    this.Entry052 = new PackedValue(-1788615714, 8);
    this.Entry178 = new PackedValue(-1976822081, 8);
    this.Entry143 = new PackedValue(873121854, 8);
    this.Entry152 = new PackedValue(-139292178, 8);
    this.Entry196 = new PackedValue(835314465, 8);
    this.Entry199 = new PackedValue(1596069114, 8);
    this.Entry063 = new PackedValue(1502313621, 8);
    this.Entry120 = new PackedValue(-956031329, 3);
    this.Entry148 = new PackedValue(-688308066, 8);
    this.Entry099 = new PackedValue(-1789085248, 9);
    this.Entry064 = new PackedValue(105228316, 8);
    this.Entry201 = new PackedValue(297299740, 8);
    this.Entry158 = new PackedValue(-1227926408, 8);
    this.Entry139 = new PackedValue(-1317849621, 8);
    this.Entry094 = new PackedValue(-1291859372, 8);
    this.Entry169 = new PackedValue(1680498239, 9);
    this.Entry048 = new PackedValue(875249676, 0);
    this.Entry214 = new PackedValue(389110635, 8);
    this.Entry102 = new PackedValue(-386432734, 8);
    // One of two entries built with 11, together with Entry138.
    this.Entry144 = new PackedValue(-595549253, 11);
    this.Entry103 = new PackedValue(1769143383, 8);
    this.Entry167 = new PackedValue(-555172793, 8);
    this.Entry061 = new PackedValue(1791650372, 8);
    this.Entry011 = new PackedValue(575782320, 8);
    this.Entry181 = new PackedValue(-1889303238, 8);
    this.Entry106 = new PackedValue(-180406200, 8);
    this.Entry161 = new PackedValue(1063680510, 8);
    this.Entry043 = new PackedValue(-1677110154, 8);
    this.Entry191 = new PackedValue(-1431601241, 8);
    this.Entry130 = new PackedValue(2125392861, 5);
    this.Entry112 = new PackedValue(-530578357, 8);
    this.Entry197 = new PackedValue(104291549, 8);
    this.Entry125 = new PackedValue(144015246, 0);
    this.Entry186 = new PackedValue(996786077, 0);
    this.Entry078 = new PackedValue(2016685964, 9);
    this.Entry007 = new PackedValue(1984770985, 9);
    this.Entry060 = new PackedValue(-1045599882, 8);
    this.Entry131 = new PackedValue(-2102352341, 8);
    this.Entry080 = new PackedValue(1529509288, 9);
    this.Entry190 = new PackedValue(-800995465, 8);
    this.Entry049 = new PackedValue(-1017535626, 3);
    this.Entry193 = new PackedValue(593453103, 8);
    this.Entry021 = new PackedValue(-492026477, 8);
    this.Entry124 = new PackedValue(-1477091599, 8);
    this.Entry205 = new PackedValue(-1345639594, 8);
    // The only entry built with a second argument of 4.
    this.Entry033 = new PackedValue(-258925763, 4);
    this.Entry208 = new PackedValue(-1370314991, 8);
    this.Entry018 = new PackedValue(109070236, 8);
    this.Entry029 = new PackedValue(1324189325, 8);
    this.Entry024 = new PackedValue(-524324408, 8);
    this.Entry165 = new PackedValue(-289468781, 9);
    this.Entry200 = new PackedValue(1648599334, 3);
    this.Entry089 = new PackedValue(-358048657, 8);
    this.Entry065 = new PackedValue(-173132170, 9);
    this.Entry166 = new PackedValue(-578011750, 3);
    this.Entry085 = new PackedValue(-935795839, 3);
    this.Entry058 = new PackedValue(1528961443, 8);
    this.Entry034 = new PackedValue(580605604, 8);
    this.Entry005 = new PackedValue(-2051198937, 8);
    this.Entry031 = new PackedValue(844694278, 8);
    this.Entry182 = new PackedValue(-1714931665, 8);
    this.Entry135 = new PackedValue(-1403902314, 8);
    this.Entry042 = new PackedValue(-499502793, 8);
    this.Entry138 = new PackedValue(1323046925, 11);
    this.Entry115 = new PackedValue(-956641966, 8);
    this.Entry150 = new PackedValue(1931783190, 9);
    this.Entry117 = new PackedValue(-629678181, 8);
    this.Entry114 = new PackedValue(1690089611, 8);
    this.Entry054 = new PackedValue(1460162063, 8);
    this.Entry206 = new PackedValue(135934776, 3);
    this.Entry111 = new PackedValue(-791120824, 8);
    this.Entry177 = new PackedValue(-1846407343, 8);
  }

  /// <summary>
  /// Get and set are two overloads of one method name rather than a property, the same pattern used
  /// for the gradient settings elsewhere.
  /// </summary>
  public bool Enabled()
  {
    return this.enabled;
  }

  /// <summary>
  /// The only writer of enabled in this class.
  /// </summary>
  public void Enabled(bool value)
  {
    this.enabled = value;
  }

  /// <summary>
  /// Being readonly, these fields can be assigned only in the constructor or an initializer, so
  /// changing an entry's arguments means editing the matching constructor line.
  /// </summary>
  public readonly PackedValue Entry001;

  public readonly PackedValue Entry002;

  public readonly PackedValue Entry003;

  /// <summary>
  /// Not set in the constructor, so a new table starts with the default false until Enabled(true)
  /// is called.
  /// </summary>
  private bool enabled;

  public readonly PackedValue Entry004;

  public readonly PackedValue Entry005;

  public readonly PackedValue Entry006;

  public readonly PackedValue Entry007;

  public readonly PackedValue Entry008;

  public readonly PackedValue Entry009;

  public readonly PackedValue Entry010;

  public readonly PackedValue Entry011;

  public readonly PackedValue Entry012;

  public readonly PackedValue Entry013;

  public readonly PackedValue Entry014;

  public readonly PackedValue Entry015;

  public readonly PackedValue Entry016;

  public readonly PackedValue Entry017;

  public readonly PackedValue Entry018;

  public readonly PackedValue Entry019;

  public readonly PackedValue Entry020;

  public readonly PackedValue Entry021;

  public readonly PackedValue Entry022;

  public readonly PackedValue Entry023;

  public readonly PackedValue Entry024;

  public readonly PackedValue Entry025;

  public readonly PackedValue Entry026;

  public readonly PackedValue Entry027;

  public readonly PackedValue Entry028;

  public readonly PackedValue Entry029;

  public readonly PackedValue Entry030;

  public readonly PackedValue Entry031;

  public readonly PackedValue Entry032;

  /// <summary>
  /// Built with a second argument of 4, the only entry to use that value.
  /// </summary>
  public readonly PackedValue Entry033;

  public readonly PackedValue Entry034;

  public readonly PackedValue Entry035;

  public readonly PackedValue Entry036;

  public readonly PackedValue Entry037;

  public readonly PackedValue Entry038;

  public readonly PackedValue Entry039;

  public readonly PackedValue Entry040;

  public readonly PackedValue Entry041;

  public readonly PackedValue Entry042;

  public readonly PackedValue Entry043;

  public readonly PackedValue Entry044;

  public readonly PackedValue Entry045;

  public readonly PackedValue Entry046;

  public readonly PackedValue Entry047;

  /// <summary>
  /// One of the six entries built with a second argument of 0.
  /// </summary>
  public readonly PackedValue Entry048;

  public readonly PackedValue Entry049;

  public readonly PackedValue Entry050;

  public readonly PackedValue Entry051;

  public readonly PackedValue Entry052;

  public readonly PackedValue Entry053;

  public readonly PackedValue Entry054;

  public readonly PackedValue Entry055;

  public readonly PackedValue Entry056;

  public readonly PackedValue Entry057;

  public readonly PackedValue Entry058;

  public readonly PackedValue Entry059;

  public readonly PackedValue Entry060;

  public readonly PackedValue Entry061;

  public readonly PackedValue Entry062;

  public readonly PackedValue Entry063;

  public readonly PackedValue Entry064;

  public readonly PackedValue Entry065;

  public readonly PackedValue Entry066;

  public readonly PackedValue Entry067;

  public readonly PackedValue Entry068;

  public readonly PackedValue Entry069;

  public readonly PackedValue Entry070;

  public readonly PackedValue Entry071;

  public readonly PackedValue Entry072;

  public readonly PackedValue Entry073;

  /// <summary>
  /// Built with a second argument of 7, the only entry to use that value.
  /// </summary>
  public readonly PackedValue Entry074;

  public readonly PackedValue Entry075;

  public readonly PackedValue Entry076;

  public readonly PackedValue Entry077;

  public readonly PackedValue Entry078;

  public readonly PackedValue Entry079;

  public readonly PackedValue Entry080;

  public readonly PackedValue Entry081;

  public readonly PackedValue Entry082;

  public readonly PackedValue Entry083;

  public readonly PackedValue Entry084;

  public readonly PackedValue Entry085;

  public readonly PackedValue Entry086;

  public readonly PackedValue Entry087;

  public readonly PackedValue Entry088;

  public readonly PackedValue Entry089;

  public readonly PackedValue Entry090;

  public readonly PackedValue Entry091;

  public readonly PackedValue Entry092;

  public readonly PackedValue Entry093;

  public readonly PackedValue Entry094;

  public readonly PackedValue Entry095;

  public readonly PackedValue Entry096;

  public readonly PackedValue Entry097;

  public readonly PackedValue Entry098;

  public readonly PackedValue Entry099;

  public readonly PackedValue Entry100;

  public readonly PackedValue Entry101;

  public readonly PackedValue Entry102;

  public readonly PackedValue Entry103;

  public readonly PackedValue Entry104;

  public readonly PackedValue Entry105;

  public readonly PackedValue Entry106;

  public readonly PackedValue Entry107;

  public readonly PackedValue Entry108;

  public readonly PackedValue Entry109;

  public readonly PackedValue Entry110;

  public readonly PackedValue Entry111;

  public readonly PackedValue Entry112;

  public readonly PackedValue Entry113;

  public readonly PackedValue Entry114;

  public readonly PackedValue Entry115;

  public readonly PackedValue Entry116;

  public readonly PackedValue Entry117;

  public readonly PackedValue Entry118;

  public readonly PackedValue Entry119;

  public readonly PackedValue Entry120;

  public readonly PackedValue Entry121;

  public readonly PackedValue Entry122;

  public readonly PackedValue Entry123;

  public readonly PackedValue Entry124;

  public readonly PackedValue Entry125;

  public readonly PackedValue Entry126;

  public readonly PackedValue Entry127;

  public readonly PackedValue Entry128;

  public readonly PackedValue Entry129;

  public readonly PackedValue Entry130;

  public readonly PackedValue Entry131;

  /// <summary>
  /// Built with a second argument of 12, the largest passed in the constructor.
  /// </summary>
  public readonly PackedValue Entry132;

  public readonly PackedValue Entry133;

  public readonly PackedValue Entry134;

  public readonly PackedValue Entry135;

  public readonly PackedValue Entry136;

  public readonly PackedValue Entry137;

  /// <summary>
  /// Built with a second argument of 11, shared only with Entry144.
  /// </summary>
  public readonly PackedValue Entry138;

  public readonly PackedValue Entry139;

  public readonly PackedValue Entry140;

  public readonly PackedValue Entry141;

  public readonly PackedValue Entry142;

  public readonly PackedValue Entry143;

  public readonly PackedValue Entry144;

  public readonly PackedValue Entry145;

  public readonly PackedValue Entry146;

  public readonly PackedValue Entry147;

  public readonly PackedValue Entry148;

  public readonly PackedValue Entry149;

  public readonly PackedValue Entry150;

  public readonly PackedValue Entry151;

  public readonly PackedValue Entry152;

  public readonly PackedValue Entry153;

  public readonly PackedValue Entry154;

  /// <summary>
  /// Built with a second argument of 10, the only entry to use that value.
  /// </summary>
  public readonly PackedValue Entry155;

  public readonly PackedValue Entry156;

  public readonly PackedValue Entry157;

  public readonly PackedValue Entry158;

  public readonly PackedValue Entry159;

  public readonly PackedValue Entry160;

  public readonly PackedValue Entry161;

  public readonly PackedValue Entry162;

  public readonly PackedValue Entry163;

  public readonly PackedValue Entry164;

  public readonly PackedValue Entry165;

  public readonly PackedValue Entry166;

  public readonly PackedValue Entry167;

  public readonly PackedValue Entry168;

  public readonly PackedValue Entry169;

  public readonly PackedValue Entry170;

  public readonly PackedValue Entry171;

  public readonly PackedValue Entry172;

  public readonly PackedValue Entry173;

  public readonly PackedValue Entry174;

  public readonly PackedValue Entry175;

  public readonly PackedValue Entry176;

  public readonly PackedValue Entry177;

  public readonly PackedValue Entry178;

  public readonly PackedValue Entry179;

  public readonly PackedValue Entry180;

  public readonly PackedValue Entry181;

  public readonly PackedValue Entry182;

  public readonly PackedValue Entry183;

  public readonly PackedValue Entry184;

  public readonly PackedValue Entry185;

  public readonly PackedValue Entry186;

  public readonly PackedValue Entry187;

  public readonly PackedValue Entry188;

  public readonly PackedValue Entry189;

  public readonly PackedValue Entry190;

  public readonly PackedValue Entry191;

  public readonly PackedValue Entry192;

  public readonly PackedValue Entry193;

  public readonly PackedValue Entry194;

  public readonly PackedValue Entry195;

  public readonly PackedValue Entry196;

  public readonly PackedValue Entry197;

  public readonly PackedValue Entry198;

  public readonly PackedValue Entry199;

  public readonly PackedValue Entry200;

  public readonly PackedValue Entry201;

  public readonly PackedValue Entry202;

  public readonly PackedValue Entry203;

  public readonly PackedValue Entry204;

  public readonly PackedValue Entry205;

  public readonly PackedValue Entry206;

  public readonly PackedValue Entry207;

  public readonly PackedValue Entry208;

  public readonly PackedValue Entry209;

  public readonly PackedValue Entry210;

  public readonly PackedValue Entry211;

  public readonly PackedValue Entry212;

  public readonly PackedValue Entry213;

  public readonly PackedValue Entry214;

  /// <summary>
  /// Highest-numbered entry.
  /// </summary>
  public readonly PackedValue Entry215;
}
