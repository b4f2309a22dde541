/*
 * Holds EMV card-data helpers: tables of tag names, AID and certification constants, converters
 * that turn single hex tag values into the enums declared at the top, and builders that produce
 * tag-length-value strings. Tag values travel as hex strings. The converters read single bytes
 * through HexToBytes and map bit patterns to an enum member. xTag9F39ToEntryMethod,
 * xTag9F33ToPinCapability, xTag9F34ToCVM and Tag9F71ToCVM fall back to an Unknown or Unspecified
 * member instead of throwing, while GetCryptogram and AID throw on input they do not recognize.
 * ToTlv cleans each dictionary key with SanitizeTlvTag and sizes each value with GetBerTlvLength.
 * The clsCertParams chain builds each layer by first copying an earlier layer into the new object
 * and then assigning its own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic;
using static xCore.modLogger;
using static xCore.solvodexCore;

namespace xCore
{
	/// <summary>
	/// Static only, so the shared clsAID instances and the public tag arrays below are the same
	/// objects for every caller in the process.
	/// </summary>
	public static class xEMV
	{
		#region "--Sub-enums--"

		public enum EnumHostDecision
		{
			HostAuthorized,
			HostDeclined,
			FailedToConnect,
			StandinProcessing
		}

		/// <summary>
		/// Unspecified is what xTag9F33ToPinCapability returns for an empty tag or one it cannot
		/// read. NotPinCapable is different: it means the value was read and every tested bit was
		/// clear.
		/// </summary>
		public enum EnumPinCapability
		{
			Unspecified,
			PinCapable,
			NotPinCapable
		}

		/// <summary>
		/// Returned by xTag9F34ToCVM and Tag9F71ToCVM. The trailing numbers are the members'
		/// implicit ordinal values, so inserting a member in the middle would shift every later
		/// value.
		/// </summary>
		public enum EnumCVM
		{
			Unknown,                        // 0
			Signature,                      // 1
			VerifiedByPin,                  // 2
			NoSignatureRequired,            // 3
			VerifiedByPinAndSignature,      // 4
			PinVerificationFailed,          // 5
			NotPerformed,                   // 6
			VerifiedByConsumerDevice        // 7 - IDTech - Contactless Exterac L3
		}

		/// <summary>
		/// Result of GetCryptogram, which maps more than one two-character code to each member.
		/// </summary>
		public enum EnumCryptogram
		{
			AAC,
			TC,
			ARQC
		}

		/// <summary>
		/// The explicit values match the two-digit codes that xTag9F39ToEntryMethod recognizes,
		/// e.g. "07" gives Contactless_EMV = 7. The one exception is Swipe = 90, which is also
		/// returned for "02".
		/// </summary>
		public enum EnumEntryMethod
		{
			Unknown = 0,
			Keyed = 1,
			EMV = 5,
			Contactless_EMV = 7,
			Fallback_Swipe = 80,
			Swipe = 90,
			Contactless_MSD = 91
		}
		
		#endregion

		/// <summary>
		/// Tag names are bare hex without the xTag prefix, the same form SanitizeTlvTag leaves of a
		/// dictionary key. 9F07 appears in both this list and RequiredTags_FD_Settlement.
		/// </summary>
		public static string[] RequiredTags_FD_Auth = new string[] {
			"82",
			"95",
			"9A",
			"9C",
			"5F24",
			"5F2A",
			"5F34",
			"9F02",
			"9F03",
			"9F09",
			"9F1A",
			"9F1E",
			"9F26",
			"9F27",
			"9F33",
			"9F34",
			"9F35",
			"9F36",
			"9F37",
			"9F39",
			"9F41",
			"9F53",
			"84",
			"9F10",
			"9F66",
			"9F6E",
			"9F06",
			"9F07"
		};

		public static string[] RequiredTags_FD_Settlement = new string[] {
			"4F",
			"50",
			"9F12",
			"9F40",
			"9F07",
			"9F0D",
			"9F0E",
			"9F0F",
			"9F11",
			"5A",
			"9F21",
			"9B"
		};

		public static string[] RequiredTags_Omaha = new string[] {
			"4F",
			"82",
			"84",
			"95",
			"9A",
			"9C",
			"5F24",
			"5F2A",
			"5F30",
			"5F34",
			"9F02",
			"9F03",
			"9F06",
			"9F07",
			"9F09",
			"9F10",
			"9F1A",
			"9F1E",
			"9F26",
			"9F27",
			"9F33",
			"9F34",
			"9F35",
			"9F36",
			"9F37",
			"9F39",
			"9F41",
			"9F53",
			"9F6E"
		};

		public static string[] RequiredTags_TSYS_Auth = new string[] {
			"DF79",
			"DF78",
			"9F40",
			"9F02",
			"9F03",
			"9F26",
			"4F",
			"9F06",
			"82",
			"9F36",
			"9F34",
			"9F27",
			"9F39",
			"9F33",
			"9F1A",
			"9F35",
			"95",
			"5F2A",
			"9A",
			"9B",
			"9F21",
			"9C",
			"9F37",
			"5F2D",
			"5F34",
			"84",
			"9F10"
		};

		/// <summary>
		/// Includes 91 and 72, which appear in none of the other required-tag lists here.
		/// </summary>
		public static string[] RequiredTags_TSYS_Settlement = new string[] {
			"9C",
			"9A",
			"95",
			"5F2A",
			"9F36",
			"82",
			"9F26",
			"9F37",
			"9F10",
			"9F27",
			"9F33",
			"5F34",
			"91",
			"9F34",
			"72"
		};

		/// <summary>
		/// Each entry's first byte (E1 or FF) has bit 0x20 set, so IsConstructedTag returns true
		/// for every one of them.
		/// </summary>
		public static string[] ConstructedTags_IDTech = new string[] {
			"E1",
			"FFEE01",
			"FF8105",
			"FF8106"
		};

		#region "--Constants--"

		/// <summary>
		/// Name strings passed as GroupName and RecommendedName to the shared clsAID instances
		/// further down.
		/// </summary>
		public const string Amex = "Amex";
		/// <summary>
		/// Same text as Amex, so the two constants cannot be told apart by value.
		/// </summary>
		public const string AmexCredit = "Amex";
		public const string AmexUSMultiNetworkDebit = "Amex MultiNetwork Debit";
		public const string Discover = "Discover";
		public const string DiscoverZIP = "DiscoverZIP";
		public const string DiscoverDPAS = "DiscoverDPAS";
		public const string DNASharedDebit = "SharedDebit";
		public const string Interac = "Interac";
		public const string JCB = "JCB";
		public const string MasterCard = "MasterCard";
		public const string MasterCardCredit = "MC Credit";
		public const string MasterCardDebit = "MasterCardDebit";
		public const string MasterCardInternationalMaestro = "Maestro";
		public const string MasterCardUSMaestro = "Debit MasterCard";
		public const string Visa = "Visa";
		public const string VisaUSCommonDebit = "Visa US Debit";
		public const string DiscoverUSCommonDebit = "Discover Debit";
		public const string VisaCredit = "Visa Credit";
		public const string VisaElectron = "Visa Electron";
		public const string VisaInterlink = "Interlink";
		public const string UnionPayCredit = "UnionPay Credit";
		public const string UnionPayQuasiCredit = "UP QuasiCredit";
		public const string UnionPayDebit = "UnionPay Debit";
		public const string UnionPayUSCommonDebit = "UP US Debit";
		/// <summary>
		/// Each AID_ string below is its RID_ string followed by its PIX_ string, e.g. RID_JCB +
		/// PIX_JCB = "A000000065" + "1010" = AID_JCB. Changing one part without the other breaks
		/// the prefix match in AID().
		/// </summary>
		public const string RID_Amex = "A000000025";
		public const string RID_DiscoverZIP = "A000000324";
		public const string RID_Discover = "A000000152";
		public const string RID_DNASharedDebit = "A000000620";
		public const string RID_VisaUSCommonDebit = "A000000098";
		public const string RID_JCB = "A000000065";
		public const string RID_MC = "A000000004";
		public const string RID_Visa = "A000000003";
		public const string RID_Interac = "A000000277";
		public const string RID_UnionPay = "A000000333";
		/// <summary>
		/// mAID_Amex passes the equal literal "01" rather than this constant, so editing this value
		/// does not change that instance.
		/// </summary>
		public const string PIX_Amex = "01";
		public const string PIX_DiscoverZIP = "1010";
		public const string PIX_DiscoverDPAS = "3010";
		public const string PIX_DiscoverUSCommonDebit = "4010";
		public const string PIX_JCB = "1010";
		public const string PIX_MCCredit = "1010";
		public const string PIX_MCMaestroUS = "2203";
		public const string PIX_MCMaestroInt = "3060";
		public const string PIX_VisaUSCommonDebit = "0840";
		public const string PIX_VisaCreditDebitInt = "1010";
		public const string PIX_VisaElectron = "2010";
		public const string PIX_VisaInterlink = "3010";
		public const string PIX_Interac = "1010";
		public const string PIX_UnionPay = "0101";
		public const string PIX_DNASharedDebit = "0620";
		public const string PIX_AmexUSMultiNetworkDebit = "040303";
		/// <summary>
		/// Appended to PIX_UnionPay, these give the PIX literals that the matching clsAID instances
		/// use, e.g. "0101" + "02" = "010102". Those instances use the literals, not these
		/// constants, so the two must be kept in step by hand.
		/// </summary>
		public const string EXT_UnionPayCredit = "02";
		public const string EXT_UnionPayQuasiCredit = "03";
		public const string EXT_UnionPayDebit = "01";
		public const string EXT_UnionPayUSCommonDebit = "08";
		/// <summary>
		/// Full AIDs that AID() tests as prefixes, in the order of its guards. None of them is a
		/// prefix of another, which is why the order of those guards does not currently change any
		/// result.
		/// </summary>
		public const string AID_Amex = "A00000002501";
		public const string AID_DiscoverZIP = "A0000003241010";
		public const string AID_DiscoverDPAS = "A0000001523010";
		public const string AID_DiscoverUSCommonDebit = "A0000001524010";
		public const string AID_JCB = "A0000000651010";
		public const string AID_MasterCardCredit = "A0000000041010";
		public const string AID_MasterCardInternationalMaestro = "A0000000043060";
		public const string AID_MasterCardUSMaestro = "A0000000042203";
		public const string AID_VisaUSCommonDebit = "A0000000980840";
		public const string AID_VisaCreditDebitInternational = "A0000000031010";
		public const string AID_VisaElectron = "A0000000032010";
		public const string AID_VisaInterlink = "A0000000033010";
		public const string AID_Interac = "A0000002771010";
		public const string AID_UnionPayCredit = "A000000333010102";
		public const string AID_UnionPayQuasiCredit = "A000000333010103";
		public const string AID_UnionPayDebit = "A000000333010101";
		public const string AID_UnionPayUSCommonDebit = "A000000333010108";
		public const string AID_DNASharedDebit = "A0000006200620";
		public const string AID_AmexUSMultiNetworkDebit = "A000000025040303";
		/// <summary>
		/// Primary and secondary pairs meant for the AVN_Primary and AVN_Secondary fields of
		/// clsCertParams_CardBrand.
		/// </summary>
		public const string AVN_Amex_Pri = "0001";
		public const string AVN_Amex_Sec = "";
		public const string AVN_Disc_Pri = "0001";
		public const string AVN_Disc_Sec = "0001";
		public const string AVN_JCB_Pri = "0200";
		public const string AVN_JCB_Sec = "0120";
		public const string AVN_MC_Pri = "0002";
		public const string AVN_MC_Sec = "0002";
		public const string AVN_Visa_Pri = "0096";
		public const string AVN_Visa_Sec = "008C";
		public const string AVN_Interac_Pri = "0001";
		public const string AVN_Interac_Sec = "0001";
		public const string AVN_UnionPay_Pri = "0020";
		public const string AVN_UnionPay_Sec = "";
		public const string AVN_DNASharedDebit_Pri = "0001";
		public const string AVN_DNASharedDebit_Sec = "";
		public const string AcquirerID_Visa = "412700";
		public const string AcquirerID_MC = "12097";
		public const string AcquirerID_Disc = "610046";
		public const string AcquirerID_Amex = "00000";
		/// <summary>
		/// The TransactionScheme_ and ApplicationFlow_ integers are meant for the transactionScheme
		/// and applicationFlow arguments of the clsCertParams overloads. Several brands share the
		/// same value.
		/// </summary>
		public const int TransactionScheme_Visa = 192;
		public const int TransactionScheme_MC = 209;
		public const int TransactionSceme_Maestro = 80;
		public const int TransactionScheme_Disc = 192;
		public const int TransactionScheme_Amex = 194;
		public const int TransactionScheme_Interac = 128;
		public const int TransactionScheme_UnionPay = 128;
		public const int TransactionScheme_DNASharedDebit = 128;
		public const int TransactionScheme_JCB = 192;
		public const int ApplicationFlow_MC = 1;
		public const int ApplicationFlow_Amex = 2;
		public const int ApplicationFlow_Visa = 6;
		public const int ApplicationFlow_Disc = 13;
		public const int ApplicationFlow_JCB = 13;
		public const int ApplicationFlow_Interac = 21;
		public const int ApplicationFlow_UnionPay = 22;
		public const int ApplicationFlow_DNASharedDebit = 23;
		/// <summary>
		/// Eight hex digits each. Several entries share "00000000".
		/// </summary>
		public const string TTQ_Visa = "36000000";
		public const string TTQ_Interlink = "34000000";
		public const string TTQ_Visa_Ingenico = "B6004000";
		public const string TTQ_MC = "00000000";
		public const string TTQ_Disc = "B6A04000";
		public const string TTQ_Amex = "00000000";
		public const string TTQ_Interac = "00000000";
		public const string TTQ_UnionPay = "00000000";
		public const string TTQ_DNASharedDebit = "00000000";
		/// <summary>
		/// Every TermCap_ constant starts with one of these two bytes. TermCap_NonKeyed_NoPin is
		/// the one that starts with SwipeChip.
		/// </summary>
		public const string KeySwipeChip = "E0";
		public const string SwipeChip = "60";
		/// <summary>
		/// Each TermCap_ constant is built as first byte + one of these CVM_ bytes + SecCap or
		/// SecCap_CDA, e.g. TermCap_NoOnlinePin = "E0" + "B8" + "C8" and
		/// TermCap_OnlineAndSignature_CDA = "E0" + "60" + "08".
		/// </summary>
		public const string CVM_All = "F8";
		public const string CVM_NoOnlinePin = "B8";
		public const string CVM_NoEncipheredPinOnline = "A8";
		public const string CVM_NoEncipheredPinOffline = "E8";
		public const string CVM_OnlinePinNoCVM = "48";
		public const string CVM_OnlinePin = "40";
		public const string CVM_NoCVM = "08";
		public const string CVM_NoOfflinePin = "68";
		public const string CVM_SigNoCVM = "28";
		public const string CVM_OnlinePinSignature = "60";
		/// <summary>
		/// Used as the last byte of the TermCap_ constants: SecCap for the plain ones, SecCap_CDA
		/// for the _CDA ones.
		/// </summary>
		public const string SecCap = "C8";
		public const string SecCap_CDA = "08";
		public const string TermCap_AllCVMs = "E0F8C8";
		public const string TermCap_NoOnlinePin = "E0B8C8";
		public const string TermCap_NoEncipheredPinOnline = "E0A8C8";
		public const string TermCap_NoEncipheredPinOffline = "E0E8C8";
		public const string TermCap_OnlineAndNoCVM = "E048C8";
		public const string TermCap_Online = "E040C8";
		public const string TermCap_NoCVM = "E008C8";
		public const string TermCap_NoOfflinePin = "E068C8";
		public const string TermCap_NonKeyed_NoPin = "6028C8";
		public const string TermCap_NoPin = "E028C8";
		public const string TermCap_NoOnline_CDA = "E0B808";
		public const string TermCap_NoPin_CDA = "E02808";
		public const string TermCap_Online_CDA = "E04008";
		public const string TermCap_NoCVM_CDA = "E00808";
		public const string TermCap_OnlineAndSignature_CDA = "E06008";
		public const string AdditionalTerminalCapabilities = "7100D0B001";
		public const string TermType = "22";
		/// <summary>
		/// Ten-hex-digit strings grouped per brand as Default, Denial and Online triplets, meant
		/// for the tacDefault, tacDenial and tacOnline constructor arguments.
		/// </summary>
		public const string TACDefault_Amex = "C800000000";
		public const string TACDenial_Amex = "0000000000";
		public const string TACOnline_Amex = "C800000000";
		public const string TACDefault_Disc = "DC00002000";
		public const string TACDenial_Disc = "0010000000";
		public const string TACOnline_Disc = "FCE09CF800";
		public const string TACDefault_MCCredit = "FC50B8A000";
		public const string TACDenial_MC = "0000000000";
		public const string TACOnline_MCCredit = "FC50808800";
		public const string TACDefault_MCDebit = "FC50BCA000";
		public const string TACOnline_MCDebit = "FC50BCF800";
		public const string TACDefault_Visa = "DC4000A800";
		public const string TACDenial_Visa = "0010000000";
		public const string TACOnline_Visa = "D84004F800";
		public const string TACDefault_Interac = "0000000000";
		public const string TACDenial_Interac = "0000000000";
		public const string TACOnline_Interac = "0000000000";
		public const string TACDefault_UnionPay = "D84004F800";
		public const string TACDenial_UnionPay = "0010000000";
		public const string TACOnline_UnionPay = "D84004F800";
		public const string TACDefault_DNASharedDebit = "FC50ACA000";
		public const string TACDenial_DNASharedDebit = "0000000000";
		public const string TACOnline_DNASharedDebit = "FC50BCF800";
		/// <summary>
		/// Sixteen hex digits each. The _V variants equal the plain ones except
		/// TerminalRiskManagement_MCGlobalMaestro_V, which differs in its second byte.
		/// </summary>
		public const string TerminalRiskManagement_MCCredit = "6C7A000000000000";
		public const string TerminalRiskManagement_MCGlobalMaestro = "4C7A800000000000";
		public const string TerminalRiskManagement_MCUSMaestro = "487A800000000000";
		public const string TerminalRiskManagement_MCCredit_V = "6C7A000000000000";
		public const string TerminalRiskManagement_MCGlobalMaestro_V = "447A800000000000";
		public const string TerminalRiskManagement_MCUSMaestro_V = "487A800000000000";
		/// <summary>
		/// Twelve-digit strings. When contactless support is off, clsCertParams zero-fills
		/// contactless limits to the same length as the value passed.
		/// </summary>
		public const string ContactlessFloorLimit = "000000000000";
		public const string ContactlessTRNLimit = "000000010000";
		public const string ContactlessTRNLimit_Live = "000010000000";
		public const string ContactlessTRNLimit_Ingenico = "000999999900";
		public const string CtlsTRNLimit_OnDeviceCVM = "000000100000";
		public const string CtlsTRNLimit_NoOnDeviceCVM = "000000050000";
		public const string CtlsTRNLimit_Amex = "000000001500";
		public const string CtlsTRNLimit_DiscoverTest = "000000050000";
		public const string CtlsCVMLimit_Debit = "000000000000";
		public const string CtlsCVMLimit_Credit_Visa = "000000002500";
		public const string CtlsCVMLimit_Credit_MC = "000000005000";
		public const string CtlsCVMLimit_CommonDebit_MC = "000000005000";
		public const string CtlsCVMLimit_Credit_Amex = "000000001000";
		public const string CtlsCVMLimit_Credit_Disc = "000000005000";
		public const string CtlsCVMLimit_Credit_JCB = "000000000000";
		public const string CtlsCVMLimit_Credit_UnionPay = "000000005000";
		/// <summary>
		/// Contactless counterparts of the TAC triplets, meant for the ctlsTacDefault,
		/// ctlsTacDenial and ctlsTacOnline arguments. The CtlsTAC*_Disc entries are empty strings.
		/// </summary>
		public const string CtlsTACDefault_Visa = "DC4000A800";
		public const string CtlsTACDenial_Visa = "0010000000";
		public const string CtlsTACOnline_Visa = "DC4004F800";
		public const string CtlsTACDefault_Visa_CommonDebit = "FFFFFFFFFF";
		public const string CtlsTACDenial_Visa_CommonDebit = "0000000000";
		public const string CtlsTACOnline_Visa_CommonDebit = "FFFFFFFFFF";
		public const string CtlsTACDefault_MCCredit = "FC509C8800";
		public const string CtlsTACDenial_MC = "0000000000";
		public const string CtlsTACOnline_MCCredit = "FC509C8800";
		public const string CtlsTACDefault_MCDebit = "FC501C8800";
		public const string CtlsTACDenial_MCDebit = "0000800000";
		public const string CtlsTACOnline_MCDebit = "FC501C8800";
		public const string CtlsTACDefault_MC_Default = "FE50BCA000";
		public const string CtlsTACDenial_MC_Default = "0000000000";
		public const string CtlsTACOnline_MC_Default = "FE50BCF800";
		public const string CtlsTACDefault_Disc = "";
		public const string CtlsTACDenial_Disc = "";
		public const string CtlsTACOnline_Disc = "";
		public const string CtlsTACDefault_Disc_CommonDebit = "FFFFFFFFFF";
		public const string CtlsTACDenial_Disc_CommonDebit = "0010000000";
		public const string CtlsTACOnline_Disc_CommonDebit = "FFFFFFFFFF";
		public const string CtlsTACDefault_JCB = "FC6024A800";
		public const string CtlsTACDenial_JCB = "0010000000";
		public const string CtlsTACOnline_JCB = "FC6024F800";
		public const string CtlsTACDefault_UnionPay = "D84004A800";
		public const string CtlsTACDenial_UnionPay = "0000580000";
		public const string CtlsTACOnline_UnionPay = "D84004F800";
		public const string CtlsTACDefault_Interac = "0000008000";
		public const string CtlsTACDenial_Interac = "0000100000";
		public const string CtlsTACOnline_Interac = "0000008000";
		public const string CtlsTACDefault_DNA = "FC50ACA000";
		public const string CtlsTACDenial_DNA = "0000000000";
		public const string CtlsTACOnline_DNA = "FC50BCF800";
		public const string CtlsTACDefault_Amex = "DC50840000";
		public const string CtlsTACDenial_Amex = "0000000000";
		public const string CtlsTACOnline_Amex = "C400000000";
		/// <summary>
		/// Written as space-separated groups. TDOL_Visa and TDOL_JCB equal its first group only.
		/// </summary>
		public const string TDOL_Default = "9F0206 5F2A02 9A03 9C01 9505 9F3704";
		public const string TDOL_Visa = "9F0206";
		public const string TDOL_JCB = "9F0206";
		public const string TDOL_Amex = "";
		public const string DDOL_Default = "9F3704";
		/// <summary>
		/// Defaults meant for ModifyCandidateList in clsCertParams_CardBrand.
		/// </summary>
		public const bool MdfyCndList_Default = false;
		public const bool MdfyCndList_VisaDebit = true;
		/// <summary>
		/// Passed as the kernel argument to mAID_MC_Credit and to both Maestro clsAID instances.
		/// The other instances leave Kernel empty.
		/// </summary>
		public const string MasterCardCredit_Kernel = "20";
		public const string Maestro_Kernel = "A0";
		
		#endregion

		/// <summary>
		/// Concatenates tag name, length field and value, in that order. lengthCharacters chooses
		/// how the length field is made: 2 and 4 delegate to HexLength8 and HexLength16, and any
		/// other width goes through the default branch.
		/// </summary>
		public static string BuildTag(string tagName, string tagValue, int lengthCharacters = 2)
		{
			string returnValue = "";

			switch (lengthCharacters)
			{
				case 2:
					returnValue = tagValue.HexLength8();
					break;

				case 4:
					returnValue = tagValue.HexLength16();
					break;

				default:
					// Dividing by 2.0 rather than 2 keeps the fraction for an odd-length value,
					// e.g. 5 characters give 2.5 instead of 2, before the value is passed through
					// Nz.
					returnValue = solvodexCore.Nz((tagValue.Length / 2.0), "");
					// PadLeft only widens. A result already longer than lengthCharacters is kept
					// whole, not cut.
					returnValue = returnValue.PadLeft(lengthCharacters, '0');
					break;
			}

			return tagName + returnValue + tagValue;
		}

		/// <summary>
		/// Maps the CID code to an EnumCryptogram member. Null is turned into an empty string and
		/// uppercased before matching, so "0a" and "0A" behave alike. Empty or unlisted codes throw
		/// instead of returning a fallback.
		/// </summary>
		public static EnumCryptogram GetCryptogram(string xTag9F27)
		{
			EnumCryptogram returnValue = default;


			try
			{
				modLogger.Logger.Log("Enter", "GetCryptogram");
				switch ((xTag9F27 ?? "").ToUpper())
				{

					case "00":
					case "08":
						returnValue = EnumCryptogram.AAC;
						break;
					case "80":  // Visa Contactless EMV
					case "90":  // Visa Contactless MSD
					case "82":  // Amex
						returnValue = EnumCryptogram.ARQC;
						break;
					case "40":  // UnionPay
					case "50":  // Amex, cash advance?

						// Refund <- This is a Decline, but the confusing part is that it would appear on the receipt
						// as "Approved", because it's approved for a REFUND. If the cust thinks they are buying something,
						// then the MID will payout to the cardholder. 40 can be offline.

						returnValue = EnumCryptogram.TC;
						break;
					default:
						// Unlisted codes, e.g. "88", are errors here, so callers must be ready to
						// catch rather than expect a default member.
						throw new Exception(solvodexCore.F("Unsupported CID (Tag 9F27): '{0}'", xTag9F27));
				}
			}
			catch (Exception e)
			{
				// The exception is passed to LogException_LogOnly, and the object that call
				// returns is what gets thrown to the caller.
				throw modLogger.Logger.LogException_LogOnly(e, "GetCryptogram");
			}
			finally
			{
				// Runs on both the normal and the throwing path, so it logs whatever returnValue
				// held when control left the switch.
				modLogger.Logger.Log(returnValue.ToString(), "GetCryptogram");
				modLogger.Logger.Log("Exit", "GetCryptogram");
			}

			return returnValue;
		}

		/// <summary>
		/// Exact, case-sensitive string match. Null, empty or any unlisted code gives Unknown and
		/// never throws. Two codes lead to Swipe: "02" and "90" both return Swipe, whose value is
		/// 90.
		/// </summary>
		public static EnumEntryMethod xTag9F39ToEntryMethod(string xTag9F39)
		{
			EnumEntryMethod returnValue;

			switch (xTag9F39)
			{
				case "01":
					returnValue = EnumEntryMethod.Keyed;       // Manual keyed
					break;
				case "02":
				case "90":
					returnValue = EnumEntryMethod.Swipe;       // Mag stripe - Good read, swipe
					break;
				case "05":
					returnValue = EnumEntryMethod.EMV;         // ICC - EMV ICC (Contact)
					break;
				case "07":
					returnValue = EnumEntryMethod.Contactless_EMV;   // Chip - EMV - Contactless
					break;
				case "91":
					returnValue = EnumEntryMethod.Contactless_MSD;   // MSD = Mag Swipe Data = Track 2 = Contactless (not chip)
					break;
				case "80":
					returnValue = EnumEntryMethod.Fallback_Swipe;     //  Fallback to swipe (bad EMV card read)
					break;
				default:
					returnValue = EnumEntryMethod.Unknown;
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// PinCapable if any of bits 0x80, 0x40 or 0x10 is set in the second byte, otherwise
		/// NotPinCapable. E.g. "E0B8C8": byte 1 is 0xB8, which has 0x80 set, so PinCapable. With
		/// "E028C8", byte 1 is 0x28, which has none of the three bits, so NotPinCapable.
		/// </summary>
		public static EnumPinCapability xTag9F33ToPinCapability(string xTag9F33)
		{
			EnumPinCapability returnValue;

			try
			{
				// Null or empty is answered before any parsing, so it never reaches the byte
				// index.
				if (string.IsNullOrEmpty(xTag9F33))
				{
					returnValue = EnumPinCapability.Unspecified;
				}
				else if ((xTag9F33.HexToBytes()[1] & 0x80) == 0x80)
				{
					// Pin capable kiosk/terminal (uses external pin pad)
					returnValue = EnumPinCapability.PinCapable;
				}
				else if ((xTag9F33.HexToBytes()[1] & 0x40) == 0x40)
				{
					// Pin capable kiosk/terminal (uses external pin pad)
					returnValue = EnumPinCapability.PinCapable;
				}
				else if ((xTag9F33.HexToBytes()[1] & 0x10) == 0x10)
				{
					// Pin capable kiosk/terminal
					returnValue = EnumPinCapability.PinCapable;
				}
				else
				{
					returnValue = EnumPinCapability.NotPinCapable;
				}
			}
			catch (Exception ex)
			{
				// A value with fewer than two bytes makes the [1] index throw. The exception is
				// logged and the result is Unspecified rather than NotPinCapable.
				Logger.LogException_LogOnly(ex, "xTag9F33ToPinCapability");
				returnValue = EnumPinCapability.Unspecified;
			}

			return returnValue;
		}

		/// <summary>
		/// Only the low six bits of the first byte pick the result; the top two bits are masked off
		/// and later bytes are ignored. So 0x42 and 0x02 both give VerifiedByPin, and 0x5E gives
		/// Signature because 0x5E &amp; 0x3F = 0x1E.
		/// </summary>
		public static EnumCVM xTag9F34ToCVM(string xTag9F34)
		{
			EnumCVM returnValue;

			try
			{
				if (string.IsNullOrEmpty(xTag9F34))
				{
					returnValue = EnumCVM.Unknown;
				}
				else
				{
					// Codes missing from the case list, e.g. 0x06 or 0x20, fall through to
					// Unknown, the same result as an empty tag.
					switch (xTag9F34.HexToBytes()[0] & 0x3F)
					{
						case 0x00:        // Fail CVM
							returnValue = EnumCVM.PinVerificationFailed;
							break;
						case 0x01:        // Plaintext PIN
							returnValue = EnumCVM.VerifiedByPin;
							break;
						case 0x02:        // Enciphered PIN
							returnValue = EnumCVM.VerifiedByPin;
							break;
						case 0x03:        // Plain Text or Sig.
							returnValue = EnumCVM.VerifiedByPinAndSignature;
							break;
						case 0x04:        // Enciphered PIN
							returnValue = EnumCVM.VerifiedByPin;
							break;
						case 0x05:        // Enciphered PIN or Sig.
							returnValue = EnumCVM.VerifiedByPinAndSignature;
							break;
						case 0x1E:        // Signature
							returnValue = EnumCVM.Signature;
							break;
						case 0x1F:        // No CVM Required
							returnValue = EnumCVM.NoSignatureRequired;
							break;
						case 0x3F:        // No CVM Performed
							returnValue = EnumCVM.NotPerformed;
							break;
						default:
							returnValue = EnumCVM.Unknown;
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// A value that cannot be parsed or indexed lands here and is reported as Unknown
				// rather than rethrown.
				Logger.LogException_LogOnly(ex, "xTag9F34ToCVM");
				returnValue = EnumCVM.Unknown;
			}

			return returnValue;
		}

		/// <summary>
		/// Derives the CVM mainly from the first byte of 9F71, with 9F66 settling two cases. The
		/// first test returns NoSignatureRequired when bit 0x40 of 9F66's second byte is clear and
		/// neither 0x80 nor 0x40 is set in 9F71's first byte. Otherwise the top two bits of 9F71's
		/// first byte choose the result. 9F66 must hold at least two bytes and 9F71 at least one,
		/// or the catch returns Unknown.
		/// </summary>
		public static EnumCVM Tag9F71ToCVM(string xTag9F71, string xTag9F66)
		{
			EnumCVM returnValue;

			try
			{
				// If 9f66 supports online PIN
				// and the 9f71 doesn't contain signature and doesn't contain online PIN...

				if ((xTag9F66.HexToBytes()[1] & 0x40) != 0x40 && (xTag9F71.HexToBytes()[0] & 0x80) != 0x80 && (xTag9F71.HexToBytes()[0] & 0x40) != 0x40)
				{
					returnValue = EnumCVM.NoSignatureRequired;
				}
				else
				{
					// Masking with 0xC0 leaves four cases. 0x80 and 0xC0 (bit 0x80 set, with or
					// without 0x40) give VerifiedByPin. 0x40 alone depends on 9F66. 0x00 goes to
					// the default branch.
					switch (xTag9F71.HexToBytes()[0] & 0xC0)
					{
						case 0x80:
						case 0xC0:
							returnValue = EnumCVM.VerifiedByPin;  // online pin
							break;
						case 0x40:
							// Signature only when bit 0x02 of 9F66's first byte is also set.
							// Without it the result is Unknown, not NoSignatureRequired.
							if ((xTag9F66.HexToBytes()[0] & 0x02) == 0x02)
							{
								returnValue = EnumCVM.Signature;  // sig
							}
							else
							{
								returnValue = EnumCVM.Unknown;
							}
							break;
						default:
							// Reached with 9F71's top two bits clear, which after the first test
							// means 9F66 had bit 0x40 set in its second byte. Example: a first
							// byte of 0x10 gives VerifiedByConsumerDevice, and 0x00 gives
							// NoSignatureRequired.
							if ((xTag9F71.HexToBytes()[0] & 0x10) != 0)
							{
								returnValue = EnumCVM.VerifiedByConsumerDevice;   // No CVM, but verified by consumer device
							}
							else
							{
								returnValue = EnumCVM.NoSignatureRequired; // No CVM
							}
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, including an index past the end of a short value, is logged and
				// turned into Unknown.
				Logger.LogException_LogOnly(ex, "Tag9F71ToCVM");
				returnValue = EnumCVM.Unknown;
			}

			return returnValue;
		}

		/// <summary>
		/// The brand test passes if either the type CreditCards.CreditCardType derives from 5A or
		/// the passed xCardType is Discover or Diners, so one matching source is enough even when
		/// the other disagrees. After that, the result is true only when 9F39 maps to
		/// Contactless_EMV, i.e. the code "07".
		/// </summary>
		public static bool IsDiscoverOrDinersCtls(string xTag5A, string xTag9F39, CreditCards.EnumCardTypes xCardType)
		{
			bool returnValue;

			if (CreditCards.CreditCardType(xTag5A) != CreditCards.EnumCardTypes.Discover && xCardType != CreditCards.EnumCardTypes.Discover && CreditCards.CreditCardType(xTag5A) != CreditCards.EnumCardTypes.Diners && xCardType != CreditCards.EnumCardTypes.Diners)
			{
				returnValue = false;
			}
			else if (xTag9F39ToEntryMethod(xTag9F39) != EnumEntryMethod.Contactless_EMV)
			{
				returnValue = false;
			}
			else
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Reflection scan of public properties first, then public fields. It returns true at the
		/// first member whose name starts with "xtag" in any letter case and whose Nz(value, "")
		/// result is not an empty string. Members with other names are never read. A null argument
		/// throws at GetType.
		/// </summary>
		public static bool ContainsTags(object value)
		{
			var objPropertyInfos = value.GetType().GetProperties();
			for (int i = 0, loopTo = objPropertyInfos.Length - 1; i <= loopTo; i++)
			{
				var objPropertyInfo = objPropertyInfos[i];
				if (objPropertyInfo.Name.StartsWith("xtag", StringComparison.OrdinalIgnoreCase) && solvodexCore.Nz(objPropertyInfo.GetValue(value, null), "") != "")
				{
					return true;
				}
			}

			var objFieldInfos = value.GetType().GetFields();
			for (int i = 0, loopTo1 = objFieldInfos.Length - 1; i <= loopTo1; i++)
			{
				var objFieldInfo = objFieldInfos[i];
				if (objFieldInfo.Name.StartsWith("xtag", StringComparison.OrdinalIgnoreCase) && solvodexCore.Nz((objFieldInfo.GetValue(value)), "") != "")
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Strips the case-sensitive "xTag" prefix, takes the first byte of the remaining hex and
		/// passes it with mask 0x20 to ContainsBits, the bit that BER-TLV uses for constructed
		/// tags. E.g. "xTagE1": 0xE1 has bit 0x20 set, while "9F27": 0x9F does not.
		/// </summary>
		public static bool IsConstructedTag(string tagName)
		{
			const byte Bit6 = 0x20;

			byte tagByte = tagName.Replace("xTag", "").HexToBytes().FirstOrDefault();

			return solvodexExtensions.ContainsBits(ref tagByte, Bit6);
		}

		/// <summary>
		/// Appends tag, BER length and value for each entry, in the dictionary's enumeration order.
		/// The length is the value's character count halved with integer division, so values are
		/// expected to be even-length hex. Example: key "xTag9F27", value "80" gives "9F27" + "01"
		/// + "80" = "9F270180".
		/// </summary>
		public static string ToTlv(solvodexDictionary tags)
		{
			StringBuilder str = new StringBuilder();
			foreach (KeyValuePair<string, string> tag in tags)
			{
				str.Append(SanitizeTlvTag(tag.Key));
				str.Append(GetBerTlvLength(tag.Value.Length / 2));
				str.Append(tag.Value);
			}
			return str.ToString();
		}

		/// <summary>
		/// Removes every case-sensitive "xTag" and then drops everything from the first underscore,
		/// so "xTag9F10_2" and "xTag9F10" both become "9F10". A key that is already bare hex passes
		/// through unchanged.
		/// </summary>
		private static string SanitizeTlvTag(string tag)
		{
			tag = tag.Replace("xTag","");
			if (tag.Contains("_"))
				tag = tag.Substring(0, tag.IndexOf("_", StringComparison.OrdinalIgnoreCase));
			return tag;
		}

		/// <summary>
		/// Uses the short form up to 0x7F. Above that it pads the hex digits to an even count and
		/// prefixes them with 0x80 OR'd with their byte count. Examples: 5 gives "05", 0x7F gives
		/// "7F", 200 gives "C8" and then "81C8", and 300 gives "12C", then "012C", then "82012C".
		/// </summary>
		private static string GetBerTlvLength(int length)
		{
			// X2 sets a minimum of two digits only, so values from 0x100 upward can come out
			// odd-length, which the next step corrects.
			string hexLength = length.ToString("X2");
			if (hexLength.Length % 2 != 0)
				hexLength = "0" + hexLength;

			if (length > 0x7F)
			{
				int numOfBytes = hexLength.Length / 2;
				hexLength = (0x80 | numOfBytes).ToString("X2") + hexLength;
			}
			return hexLength;
		}

		/// <summary>
		/// AID description that also carries every certification field through its clsCertParams
		/// base. AddParams fills those fields on an existing instance.
		/// </summary>
		public class clsAID : clsCertParams
		{
			public string AID;
			public string RID;
			public string PIX;
			public bool SupportsCredit;
			public bool SupportsDebit;
			public bool IsCommonDebitAID;
			public string GroupName;
			public string RecommendedName;
			public string Kernel;

			public string DRL;
			public string DRLCtlsTRNLimit;
			public string DRLCtlsCVMLimit;
			public string DRLCtlsFloorLimit;
			public string Features;
			public string CVMAboveLimit;
			public string CVMBelowLimit;

			/// <summary>
			/// Copies the members of value into this instance through ToDictionary and ToClass,
			/// then returns this for chaining. Called on an instance returned by AID(), it changes
			/// the shared static object that every later AID() call hands out.
			/// </summary>
			public clsAID AddParams(clsCertParams value)
			{
				solvodexExtensions.ToDictionary(value).ToClass(this);
				return this;
			}

			public clsAID() { }

			/// <summary>
			/// AID is always RID followed by PIX, e.g. RID_Amex + "01" = AID_Amex. kernel defaults
			/// to empty for instances that pass none.
			/// </summary>
			public clsAID(string rid, string pix, string groupName, string recommendedName, bool supportsCredit, bool supportsDebit, bool isCommonDebitAid, string kernel = "")
			{
				RID = rid;
				PIX = pix;
				AID = rid + pix;
				GroupName = groupName;
				RecommendedName = recommendedName;
				SupportsCredit = supportsCredit;
				SupportsDebit = supportsDebit;
				IsCommonDebitAID = isCommonDebitAid;
				Kernel = kernel;
			}
		}

		/// <summary>
		/// Each field is one shared instance. AID() returns these references and never copies, so
		/// they are built once by the static field initializers.
		/// </summary>
		private static readonly clsAID mAID_Amex = new clsAID(RID_Amex, "01", Amex, Amex, true, false, false);
		private static readonly clsAID mAID_AmexUSMultiNetworkDebit = new clsAID(RID_Amex, PIX_AmexUSMultiNetworkDebit, Amex, AmexUSMultiNetworkDebit, false, true, true);
		private static readonly clsAID mAID_DiscoverZIP = new clsAID(RID_DiscoverZIP, PIX_DiscoverZIP, Discover, Discover, true, false, false);
		private static readonly clsAID mAID_DiscoverDPAS = new clsAID(RID_Discover, PIX_DiscoverDPAS, Discover, Discover, true, false, false);
		private static readonly clsAID mAID_DiscoverUSCommonDebit = new clsAID(RID_Discover, PIX_DiscoverUSCommonDebit, Discover, DiscoverUSCommonDebit, false, true, true);
		private static readonly clsAID mAID_JCB = new clsAID(RID_JCB, PIX_JCB, JCB, JCB, true, false, false);
		private static readonly clsAID mAID_MC_Credit = new clsAID(RID_MC, PIX_MCCredit, MasterCard, MasterCard, true, false, false, MasterCardCredit_Kernel);
		private static readonly clsAID mAID_MC_Maestro_Int = new clsAID(RID_MC, PIX_MCMaestroInt, MasterCardInternationalMaestro, MasterCardInternationalMaestro, false, true, false, Maestro_Kernel);
		private static readonly clsAID mAID_MC_Maestro_US = new clsAID(RID_MC, PIX_MCMaestroUS, MasterCard, MasterCardUSMaestro, false, true, true, Maestro_Kernel);
		private static readonly clsAID mAID_Visa_USCommonDebit = new clsAID(RID_VisaUSCommonDebit, PIX_VisaUSCommonDebit, Visa, VisaUSCommonDebit, false, true, true);
		private static readonly clsAID mAID_Visa_CreditDebitInt = new clsAID(RID_Visa, PIX_VisaCreditDebitInt, Visa, Visa, true, true, false);
		private static readonly clsAID mAID_Visa_Electron = new clsAID(RID_Visa, PIX_VisaElectron, Visa, VisaElectron, true, true, false);
		private static readonly clsAID mAID_Visa_Interlink = new clsAID(RID_Visa, PIX_VisaInterlink, Visa, VisaInterlink, false, true, false);
		private static readonly clsAID mAID_Interac = new clsAID(RID_Interac, PIX_Interac, Interac, Interac, false, true, false);
		/// <summary>
		/// These pass PIX literals equal to PIX_UnionPay plus the matching EXT_ constant, e.g.
		/// "0101" + "02" = "010102".
		/// </summary>
		private static readonly clsAID mAID_UnionPay_Credit = new clsAID(RID_UnionPay, "010102", UnionPayCredit, UnionPayCredit, true, false, false);
		private static readonly clsAID mAID_UnionPay_Credit_Quasi = new clsAID(RID_UnionPay, "010103", UnionPayQuasiCredit, UnionPayQuasiCredit, true, false, false);
		private static readonly clsAID mAID_UnionPay_Debit = new clsAID(RID_UnionPay, "010101", UnionPayDebit, UnionPayDebit, false, true, false);
		private static readonly clsAID mAID_UnionPay_USCommonDebit = new clsAID(RID_UnionPay, "010108", UnionPayUSCommonDebit, UnionPayUSCommonDebit, false, true, true);
		private static readonly clsAID mAID_DNASharedDebit = new clsAID(RID_DNASharedDebit, PIX_DNASharedDebit, DNASharedDebit, DNASharedDebit, false, true, true);

		/// <summary>
		/// Case-insensitive prefix match of AIDString against the AID_ constants, tested top to
		/// bottom. The first hit returns its shared instance, so characters after a known AID are
		/// ignored: "A0000000031010FF" resolves like "A0000000031010". A null AIDString throws at
		/// StartsWith, and no match throws "Unsupported AID".
		/// </summary>
		public static clsAID AID(string AIDString)
		{
			clsAID returnValue;

			// switch on true with when guards acts as an if/else chain: the first guard that holds
			// decides, and the rest are skipped.
			switch (true)
			{
				case object _ when AIDString.StartsWith(AID_Amex, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_Amex;
						break;
					}
				case object _ when AIDString.StartsWith(AID_AmexUSMultiNetworkDebit, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_AmexUSMultiNetworkDebit;
						break;
					}
				case object _ when AIDString.StartsWith(AID_DiscoverZIP, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_DiscoverZIP;
						break;
					}
				case object _ when AIDString.StartsWith(AID_DiscoverDPAS, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_DiscoverDPAS;
						break;
					}
				case object _ when AIDString.StartsWith(AID_DiscoverUSCommonDebit, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_DiscoverUSCommonDebit;
						break;
					}
				case object _ when AIDString.StartsWith(AID_JCB, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_JCB;
						break;
					}
				case object _ when AIDString.StartsWith(AID_MasterCardCredit, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_MC_Credit;
						break;
					}
				case object _ when AIDString.StartsWith(AID_MasterCardInternationalMaestro, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_MC_Maestro_Int;
						break;
					}
				case object _ when AIDString.StartsWith(AID_MasterCardUSMaestro, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_MC_Maestro_US;
						break;
					}
				case object _ when AIDString.StartsWith(AID_VisaUSCommonDebit, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_Visa_USCommonDebit;
						break;
					}
				case object _ when AIDString.StartsWith(AID_VisaCreditDebitInternational, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_Visa_CreditDebitInt;
						break;
					}
				case object _ when AIDString.StartsWith(AID_VisaElectron, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_Visa_Electron;
						break;
					}
				case object _ when AIDString.StartsWith(AID_VisaInterlink, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_Visa_Interlink;
						break;
					}
				case object _ when AIDString.StartsWith(AID_Interac, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_Interac;
						break;
					}
				case object _ when AIDString.StartsWith(AID_UnionPayCredit, StringComparison.OrdinalIgnoreCase): // UP Credit
					{
						returnValue = mAID_UnionPay_Credit;
						break;
					}
				case object _ when AIDString.StartsWith(AID_UnionPayQuasiCredit, StringComparison.OrdinalIgnoreCase): // UP Quasi-credit
					{
						returnValue = mAID_UnionPay_Credit_Quasi;
						break;
					}
				case object _ when AIDString.StartsWith(AID_UnionPayDebit, StringComparison.OrdinalIgnoreCase): // UP Debit
					{
						returnValue = mAID_UnionPay_Debit;
						break;
					}
				case object _ when AIDString.StartsWith(AID_UnionPayUSCommonDebit, StringComparison.OrdinalIgnoreCase): // UP Debit US
					{
						returnValue = mAID_UnionPay_USCommonDebit;
						break;
					}
				case object _ when AIDString.StartsWith(AID_DNASharedDebit, StringComparison.OrdinalIgnoreCase):
					{
						returnValue = mAID_DNASharedDebit;
						break;
					}

				default:
					{
						throw new Exception(string.Format("Unsupported AID ({0})", AIDString));
					}
			}

			return returnValue;
		}

		/// <summary>
		/// Returns null when all three tags are null or empty. Otherwise it resolves the longest of
		/// the three through AID(). OrderByDescending is stable and sorts null lengths last, so on
		/// equal length 4F wins over 9F06 and 9F06 over 84. Example: 4F empty, 9F06
		/// "A0000000041010", 84 null gives AID("A0000000041010"). An unknown AID still throws from
		/// AID().
		/// </summary>
		public static clsAID GetAID_IfNotEmpty(string Tag4F, string Tag9F06, string Tag84)
		{
			clsAID returnValue;

			if (new[] { Tag4F, Tag9F06, Tag84 }.All(solvodexExtensions.IsNullOrEmpty))
			{
				returnValue = null;
			}
			else
			{
				returnValue = AID(solvodexCore.Nz(new string[]{ Tag4F, Tag9F06, Tag84 }.OrderByDescending(s => s?.Length).First(), ""));
			}

			return returnValue;
		}

		/// <summary>
		/// Key record whose RID, PKIndex, Modulus, Exponent and Checksum are plain strings, plus
		/// AdditionalParameters and ListType.
		/// </summary>
		public class clsCAPK : IymwDictionary
		{
			public string RID;
			public string PKIndex;
			public string Modulus;
			public string Exponent;
			public string Checksum;
			private solvodexDictionary _AdditionalParameters;
			public solvodexDictionary AdditionalParameters
			{
				get { return _AdditionalParameters; }
				set { _AdditionalParameters = value; }
			}
			private solvodexDictionary.EnumListTypes _ListType;
			public solvodexDictionary.EnumListTypes ListType
			{
				get { return _ListType; }
				set { _ListType = value; }
			}

			/// <summary>
			/// Both constructors set AdditionalParameters to null and ListType to Fields.
			/// </summary>
			public clsCAPK()
			{
				AdditionalParameters = null;
				ListType = solvodexDictionary.EnumListTypes.Fields;
			}

			/// <summary>
			/// Argument order is rid, pkIndex, checksum, exponent, modulus, which differs from the
			/// field order, so positional calls must follow the parameter list.
			/// </summary>
			public clsCAPK(string rid, string pkIndex, string checksum, string exponent, string modulus)
			{
				AdditionalParameters = null;
				ListType = solvodexDictionary.EnumListTypes.Fields;

				RID = rid;
				PKIndex = pkIndex;
				Modulus = modulus;
				Exponent = exponent;
				Checksum = checksum;
			}
		}

		/// <summary>
		/// Bottom layer of the certification parameter chain. clsCertParams_CardBrand and
		/// clsCertParams copy an instance of the layer below into themselves with ToDictionary and
		/// ToClass.
		/// </summary>
		public class clsCertParams_Base : IymwDictionary
		{

			private solvodexDictionary.EnumListTypes _ListType;

			public solvodexDictionary.EnumListTypes ListType
			{
				get { return _ListType; }
				set { _ListType = value; }
			}

			private solvodexDictionary _AdditionalParameters;

			public solvodexDictionary AdditionalParameters
			{
				get { return _AdditionalParameters; }
				set { _AdditionalParameters = value; }
			}

			public clsCertParams_Base()
			{
				ListType = solvodexDictionary.EnumListTypes.Fields;
				AdditionalParameters = null;
			}

			
			/// <summary>
			/// Parameter names differ from field names: additionallTerminalCapabilities goes to
			/// AddtlTermCap and currentCode goes to CurrCode, so match the arguments by position.
			/// </summary>
			public clsCertParams_Base(string additionallTerminalCapabilities, string currentCode, string defaultDdol, short targetRsPercent, int rsThreshold, short maxTargetRsPercent, string terminalRiskManagement, bool allowFallback, bool allowPartialMatch, int floorLimit)
			{
				ListType = solvodexDictionary.EnumListTypes.Fields;
				AdditionalParameters = null;

				CurrCode = currentCode;
				DefaultDDOL = defaultDdol;
				AddtlTermCap = additionallTerminalCapabilities;
				TargetRSPercent = targetRsPercent;
				RSThreshold = rsThreshold;
				MaxTargetRSPercent = maxTargetRsPercent;
				TerminalRiskManagement = terminalRiskManagement;
				AllowFallback = allowFallback;
				AllowPartialMatch = allowPartialMatch;
				FloorLimit = floorLimit;
			}

			public string AddtlTermCap;
			public string CurrCode;
			public string DefaultDDOL;
			public short TargetRSPercent;
			public int RSThreshold;
			public short MaxTargetRSPercent;
			public bool AllowFallback;
			public bool AllowPartialMatch;
			public int FloorLimit;
			public string TerminalRiskManagement;
		}

		public class clsCertParams_CardBrand : clsCertParams_Base
		{
			public string AcquirerID;
			public bool ModifyCandidateList;
			public string DefaultTDOL;
			public string TTQ;
			public string AVN_Primary;
			public string AVN_Secondary;
			public string TACDefault;
			public string TACDenial;
			public string TACOnline;

			public clsCertParams_CardBrand() { }

			/// <summary>
			/// Copies a non-null base layer first and then assigns its own nine fields, so these
			/// arguments win over any same-named values copied from certParamsBase. With a null
			/// base, the base fields keep what the implicit base() constructor set.
			/// </summary>
			public clsCertParams_CardBrand(clsCertParams_Base certParamsBase, string acquirerID, bool modifyCandidateList, string defaultTdol, string ttq, string avnPrimary, string avnSecondary, string tacDefault, string tacDenial, string tacOnline)
			{
				if (certParamsBase is object)
					solvodexExtensions.ToDictionary(certParamsBase).ToClass(this);

				AcquirerID = acquirerID;
				ModifyCandidateList = modifyCandidateList;
				DefaultTDOL = defaultTdol;
				TTQ = ttq;
				AVN_Primary = avnPrimary;
				AVN_Secondary = avnSecondary;
				TACDefault = tacDefault;
				TACDenial = tacDenial;
				TACOnline = tacOnline;
			}
		}

		public class clsCertParams : clsCertParams_CardBrand
		{
			public bool SupportsEMVContact;
			public bool SupportsEMVContactless;
			public string TermCap;
			public int ApplicationFlow;
			public int TransactionScheme;
			public bool AllowSelection;

			public string CtlsFloorLimit;
			public string CtlsTRNLimit;
			public string CtlsCVMLimit;
			public string CtlsTACDefault;
			public string CtlsTACDenial;
			public string CtlsTACOnline;
			public string CtlsTermCap;
			public string CtlsNoCVMReqCVMCap;

			public clsCertParams() { }
			/// <summary>
			/// Private master constructor that the three public overloads chain to. It copies a
			/// non-null brand layer, then sets the terminal and contactless fields.
			/// </summary>
			private clsCertParams(clsCertParams_CardBrand certParamsCardBrand, string terminalCapabilities, bool supportsEmvContact, bool allowSelection, int transactionScheme, int applicationFlow, bool supportsEmvContactless, string ctlsFloorLimit, string ctlsTransactionLimit, string ctlsCvmLimit, string ctlsTacDefault, string ctlsTacDenial, string ctlsTacOnline, string ctlsTerminalCapabilities, string ctlsNoCvmReqCvmCap = "")
			{
				if (certParamsCardBrand is object)
					solvodexExtensions.ToDictionary(certParamsCardBrand).ToClass(this);

				TermCap = terminalCapabilities;
				SupportsEMVContact = supportsEmvContact;
				AllowSelection = allowSelection;
				TransactionScheme = transactionScheme;
				ApplicationFlow = applicationFlow;
				SupportsEMVContactless = supportsEmvContactless;
				CtlsFloorLimit = ctlsFloorLimit;
				CtlsTRNLimit = ctlsTransactionLimit;
				CtlsCVMLimit = ctlsCvmLimit;
				CtlsTACDefault = ctlsTacDefault;
				CtlsTACDenial = ctlsTacDenial;
				CtlsTACOnline = ctlsTacOnline;
				CtlsTermCap = ctlsTerminalCapabilities;
				CtlsNoCVMReqCVMCap = ctlsNoCvmReqCvmCap;

				// With contactless off, each contactless TAC and limit becomes a run of '0' as
				// long as the value passed, e.g. "000000010000" becomes "000000000000". The two
				// overloads that pass false also pass "", so those fields end up empty.
				// CtlsTermCap and CtlsNoCVMReqCVMCap are not zeroed.
				if (supportsEmvContactless == false)
				{
					CtlsTACDefault = new string('0', ctlsTacDefault.Length);
					CtlsTACDenial = new string('0', ctlsTacDenial.Length);
					CtlsTACOnline = new string('0', ctlsTacOnline.Length);
					CtlsFloorLimit = new string('0', ctlsFloorLimit.Length);
					CtlsTRNLimit = new string('0', CtlsTRNLimit.Length);
					CtlsCVMLimit = new string('0', ctlsCvmLimit.Length);
				}
			}

			/// <summary>
			/// Contact-only: transaction scheme and application flow are 0 and contactless support
			/// is off.
			/// </summary>
			public clsCertParams(clsCertParams_CardBrand certParamsCardBrand, string terminalCapabilities, bool supportsEmvContact, bool allowSelection) : this(certParamsCardBrand, terminalCapabilities, supportsEmvContact, allowSelection, 0, 0, false, "", "", "", "", "", "", "", "")
			{
			}
			/// <summary>
			/// Contact-only with an explicit scheme and flow. AllowSelection is false.
			/// </summary>
			public clsCertParams(clsCertParams_CardBrand certParamsCardBrand, string terminalCapabilities, bool supportsEmvContact, int transactionScheme, int applicationFlow) : this(certParamsCardBrand, terminalCapabilities, supportsEmvContact, false, transactionScheme, applicationFlow, false, "", "", "", "", "", "", "", "")
			{
			}
			/// <summary>
			/// Contactless on, so the contactless strings are stored as given. AllowSelection is
			/// false.
			/// </summary>
			public clsCertParams(clsCertParams_CardBrand certParamsCardBrand, string terminalCapabilities, bool supportsEmvContact, int transactionScheme, int applicationFlow, string ctlsFloorLimit, string ctlsTransactionLimit, string ctlsCvmLimit, string ctlsTacDefault, string ctlsTacDenial, string ctlsTacOnline, string ctlsTerminalCapabilities, string ctlsNoCvmReqCvmCap = "") : this(certParamsCardBrand, terminalCapabilities, supportsEmvContact, false, transactionScheme, applicationFlow, true, ctlsFloorLimit, ctlsTransactionLimit, ctlsCvmLimit, ctlsTacDefault, ctlsTacDenial, ctlsTacOnline, ctlsTerminalCapabilities, ctlsNoCvmReqCvmCap)
			{
			}
		}
	}
}
