/*
 * Builds a payment gateway request, checks it, sends it and returns the gateway's answer. The
 * constructors set defaults and can copy values from settings or a dictionary. The Quick* helpers
 * each fill a command and one or two key fields, then call Process. Both Process overloads lead
 * into ProcessAsync, which runs Validate, turns the object's properties into a dictionary, posts
 * it, and tries a recovery path when the connection fails or the reply is empty.
 * SetExpirationDate, SetBalanceData and UpdateItems prepare data before sending, and
 * GetTransactionMode reads the card entry fields back into a label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using xCore.solvodexParse;


using static xCore.solvodexCore;
using static xCore.solvodexParse.solvodexParse;
using static xCore.xGateway.modGateway;
using static xCore.modLogger;

namespace xCore.xGateway.Transaction;

public partial class Request : xGatewayBase
{
	/// <summary>
	/// Transaction Amount
	/// </summary>
	/// <remarks></remarks>
	private decimal _xAmount;
	/// <summary>
	/// Zero means unset. QuickCredit, QuickSale and QuickRefund refuse to run if it is nonzero.
	/// Validate rejects zero or negative values for card sales, EBT and check payments, but rejects
	/// only zero for gift issue/redeem, cash, crypto, check refund and split capture.
	/// </summary>
	public decimal xAmount
	{
		get {return _xAmount;}
		set {_xAmount = value;}
	}

	/// <summary>
	/// Transaction Reference Number
	/// </summary>
	/// <remarks></remarks>
	private long _xRefNum;
	/// <summary>
	/// Zero means unset. The refNum-based Quick helpers refuse to overwrite a nonzero value.
	/// Validate requires a nonzero value for capture, void, refund, adjust, signature and similar
	/// follow-up commands.
	/// </summary>
	public long xRefNum
	{
		get {return _xRefNum;}
		set {_xRefNum = value;}
	}

	private string _xExternalRequestId;
    public string xExternalRequestId
    {
        get { return _xExternalRequestId; }
        set { _xExternalRequestId = value; }
    }

	/// <summary>
	/// Credit approval's CVV response code
	/// </summary>
	/// <remarks></remarks>
	private string _xGatewayCVV;
	public string xGatewayCVV
	{
		get {return _xGatewayCVV;}
		set {_xGatewayCVV = value;}
	}

	/// <summary>
	/// Credit approval's AVS response code
	/// </summary>
	/// <remarks></remarks>
	private string _xGatewayAVS;
	public string xGatewayAVS
	{
		get {return _xGatewayAVS;}
		set {_xGatewayAVS = value;}
	}

	/// <summary>
	/// Return value of Contact's Response Result
	/// </summary>
	/// <remarks></remarks>
	private string _xGatewayResponseResult;
	public string xGatewayResponseResult
	{
		get {return _xGatewayResponseResult;}
		set {_xGatewayResponseResult = value;}
	}

	private string _xResponse3DSecure;
    public string xResponse3DSecure
    {
        get { return _xResponse3DSecure; }
        set { _xResponse3DSecure = value; }
    }

	/// <summary>
	/// Return value of RefNum at Gateway.  This value is must be saved to attmep transactions at the Gateway
	/// </summary>
	/// <remarks></remarks>
	private string _xGatewayRefNum;
	public string xGatewayRefNum
	{
		get {return _xGatewayRefNum;}
		set {_xGatewayRefNum = value;}
	}


	private string _xGiftPIN;
	public string xGiftPIN
	{
        get { return _xGiftPIN; }
        set { _xGiftPIN = value; }
    }

	private string _xGiftSetID;
	public string xGiftSetID
	{
        get { return _xGiftSetID; }
        set { _xGiftSetID = value; }
    }

	private string _xGiftLocationID;
	public string xGiftLocationID
	{
        get { return _xGiftLocationID; }
        set { _xGiftLocationID = value; }
    }

	private string _xGiftRewardExp;
	public string xGiftRewardExp
	{
        get { return _xGiftRewardExp; }
        set { _xGiftRewardExp = value; }
    }

	private string _xGiftCardIndicator;
	public string xGiftCardIndicator
	{
        get { return _xGiftCardIndicator; }
        set { _xGiftCardIndicator = value; }
    }

	private bool _xIdentityVerified;
	public bool xIdentityVerified
	{
        get { return _xIdentityVerified; }
        set { _xIdentityVerified = value; }
    }
	private int _xSequenceNumber;
	public int xSequenceNumber
	{
        get { return _xSequenceNumber; }
        set { _xSequenceNumber = value; }
    }
	private int _xIndex;
	public int xIndex
	{
        get { return _xIndex; }
        set { _xIndex = value; }
    }

	private string _xDBA;
	public string xDBA
	{
        get { return _xDBA; }
        set { _xDBA = value; }
    }

	private string _xDBAStreet;
	public string xDBAStreet
	{
        get { return _xDBAStreet; }
        set { _xDBAStreet = value; }
    }

	private string _xDBACity;
	public string xDBACity
	{
        get { return _xDBACity; }
        set { _xDBACity = value; }
    }

	private string _xDBAState;
	public string xDBAState
	{
        get { return _xDBAState; }
        set { _xDBAState = value; }
    }

	private string _xDBAZip;
	public string xDBAZip
	{
        get { return _xDBAZip; }
        set { _xDBAZip = value; }
    }

	private string _xDBACountry;
	public string xDBACountry
	{
        get { return _xDBACountry; }
        set { _xDBACountry = value; }
    }

	private string _xDBAEmail;
	public string xDBAEmail
	{
        get { return _xDBAEmail; }
        set { _xDBAEmail = value; }
    }
	/// <summary>
	/// Set as part of initial setup for xiPay.  Indicates merchant's business name.
	/// </summary>
	/// <remarks></remarks>
	private string _xMerchName;
	[Obsolete("Use xDBA")]
	public string xMerchName
	{
        get { return _xMerchName; }
        set { _xMerchName = value; }
    }

	private string _xURL;
	public string xURL
	{
        get { return _xURL; }
        set { _xURL = value; }
    }
	private decimal _xHealthcareAmount;
	[Obsolete("Not Used")]
	public decimal xHealthcareAmount
	{
        get { return _xHealthcareAmount; }
        set { _xHealthcareAmount = value; }
    }
	private decimal _xOtherHealthcareAmount;
	public decimal xOtherHealthcareAmount
	{
        get { return _xOtherHealthcareAmount; }
        set { _xOtherHealthcareAmount = value; }
    }
	private decimal _xRxAmount;
	public decimal xRxAmount
	{
        get { return _xRxAmount; }
        set { _xRxAmount = value; }
    }
	private decimal _xCopayAmount;
	public decimal xCopayAmount
	{
        get { return _xCopayAmount; }
        set { _xCopayAmount = value; }
    }
	private decimal _xClinicalAmount;
	public decimal xClinicalAmount
	{
        get { return _xClinicalAmount; }
        set { _xClinicalAmount = value; }
    }
	private decimal _xDentalAmount;
	public decimal xDentalAmount
	{
        get { return _xDentalAmount; }
        set { _xDentalAmount = value; }
    }
	private decimal _xVisionAmount;
	public decimal xVisionAmount
	{
        get { return _xVisionAmount; }
        set { _xVisionAmount = value; }
    }
	private decimal _xTransitAmount;
	public decimal xTransitAmount
	{
        get { return _xTransitAmount; }
        set { _xTransitAmount = value; }
    }
	private string _xShipAmount;
	public string xShipAmount
	{
        get { return _xShipAmount; }
        set { _xShipAmount = value; }
    }
	private string _xUploadName;
	public string xUploadName
	{
        get { return _xUploadName; }
        set { _xUploadName = value; }
    }

	private string _xDeviceAuthURL;
	public string xDeviceAuthURL
	{
        get { return _xDeviceAuthURL; }
        set { _xDeviceAuthURL = value; }
    }

	private string _xDeviceData;
	public string xDeviceData
	{
        get { return _xDeviceData; }
        set { _xDeviceData = value; }
    }

	private string _xDeviceDataType;
	public string xDeviceDataType
	{
        get { return _xDeviceDataType; }
        set { _xDeviceDataType = value; }
    }

	private string _xData;
	public string xData
	{
        get { return _xData; }
        set { _xData = value; }
    }

	private string _xSerializationType;
	public string xSerializationType
	{
        get { return _xSerializationType; }
        set { _xSerializationType = value; }
    }

    /// <summary>
    /// ProcessAsync calls this from its finally block with this request and the final response, so
    /// it fires on success, on connection failure and on validation failure alike. Any exception it
    /// throws is logged and swallowed.
    /// </summary>
    public OnTransactionComplete OnTransactionComplete = null;

	/// <summary>
	/// ACI Load
	/// </summary>
	/// <remarks></remarks>
	private string _xLoadParamID;
	public string xLoadParamID
	{
        get { return _xLoadParamID; }
        set { _xLoadParamID = value; }
    }

	private bool _xContactless;
	public bool xContactless
	{
        get { return _xContactless; }
        set { _xContactless = value; }
    }

	private bool _xSendToFraud;
	public bool xSendToFraud
	{
        get { return _xSendToFraud; }
        set { _xSendToFraud = value; }
    }

	private bool _xReturnMatchStatusOnly;
	public bool xReturnMatchStatusOnly
	{
        get { return _xReturnMatchStatusOnly; }
        set { _xReturnMatchStatusOnly = value; }
    }

	private int _xExternalAccountID;
    public int xExternalAccountID
    {
        get { return _xExternalAccountID; }
        set { _xExternalAccountID = value; }
    }

    /// <summary>
    /// Set only through SetBalanceData and read only by ProcessAsync, for Ebtw_Sale commands. It
    /// stays null unless that method is called.
    /// </summary>
    TempStore MyTempStore;

    private bool _xReturnPaymentID;
    public bool xReturnPaymentID
    {
        get { return _xReturnPaymentID; }
        set { _xReturnPaymentID = value; }
    }

	#region "Settle_Authenticate3D"
	//CustomerData20
	private string _xFleetOdometer;
	public string xFleetOdometer
	{
        get { return _xFleetOdometer; }
        set { _xFleetOdometer = value; }
    }

	private string _xFleetVehicleNumber;
	public string xFleetVehicleNumber
	{
        get { return _xFleetVehicleNumber; }
        set { _xFleetVehicleNumber = value; }
    }

	private string _xFleetVehicleIdentificationNumber;
	public string xFleetVehicleIdentificationNumber
	{
        get { return _xFleetVehicleIdentificationNumber; }
        set { _xFleetVehicleIdentificationNumber = value; }
    }

	private string _xFleetCustomerData;
	public string xFleetCustomerData
	{
        get { return _xFleetCustomerData; }
        set { _xFleetCustomerData = value; }
    }

	private string _xFleetDriverNumber;
	public string xFleetDriverNumber
	{
        get { return _xFleetDriverNumber; }
        set { _xFleetDriverNumber = value; }
    }

	private string _xFleetUserId;
	public string xFleetUserId
	{
        get { return _xFleetUserId; }
        set { _xFleetUserId = value; }
    }

	private string _xFleetDepartmentNumber;
	public string xFleetDepartmentNumber
	{
        get { return _xFleetDepartmentNumber; }
        set { _xFleetDepartmentNumber = value; }
    }

	private string _xFleetLicenseNumber;
	public string xFleetLicenseNumber
	{
        get { return _xFleetLicenseNumber; }
        set { _xFleetLicenseNumber = value; }
    }

	private string _xFleetEmployeeNumber;
	public string xFleetEmployeeNumber
	{
        get { return _xFleetEmployeeNumber; }
        set { _xFleetEmployeeNumber = value; }
    }

	private string _xFleetServiceLevel;
	public string xFleetServiceLevel
	{
        get { return _xFleetServiceLevel; }
        set { _xFleetServiceLevel = value; }
    }

	private string _xFleetJobId;
	public string xFleetJobId
	{
        get { return _xFleetJobId; }
        set { _xFleetJobId = value; }
    }
	#endregion

	#region "Gift Card"
	private string _xPrepaidGiftProgramId;
	public string xPrepaidGiftProgramId
	{
        get { return _xPrepaidGiftProgramId; }
        set { _xPrepaidGiftProgramId = value; }
    }

	private string _xPrepaidGiftUpc;
	public string xPrepaidGiftUpc
	{
        get { return _xPrepaidGiftUpc; }
        set { _xPrepaidGiftUpc = value; }
    }
	#endregion

	private bool _xAccountUpdaterEnabled;
	public bool xAccountUpdaterEnabled
	{
        get { return _xAccountUpdaterEnabled; }
        set { _xAccountUpdaterEnabled = value; }
    }

	//SDK
    private bool _xIsElectronicCashRegister;
    public bool xIsElectronicCashRegister
    {
        get { return _xIsElectronicCashRegister; }
        set { _xIsElectronicCashRegister = value; }
    }

	private string _xServiceCity;
	public string xServiceCity
	{
        get { return _xServiceCity; }
        set { _xServiceCity = value; }
    }

	private string _xServiceState;
	public string xServiceState
	{
        get { return _xServiceState; }
        set { _xServiceState = value; }
    }

	private string _xServicePostalCode;
	public string xServicePostalCode
	{
        get { return _xServicePostalCode; }
        set { _xServicePostalCode = value; }
    }

	private string _xServiceCountry;
	public string xServiceCountry
	{
        get { return _xServiceCountry; }
        set { _xServiceCountry = value; }
    }

	public Request()
	{
		// Sets the string fields to empty rather than null, so the later IsNullOrEmpty checks and
		// the dictionary built from the properties start from blank values.
		this.xIdentityVerified = false;
		this.xSequenceNumber = 0;
		this.xIndex = 0;

		this.xDBA = "";
		this.xDBAStreet = "";
		this.xDBACity = "";
		this.xDBAState = "";
		this.xDBAZip = "";
		this.xDBACountry = "";
		this.xDBAEmail = "";
		this.xMerchName = "";
		this.xURL = "";

		this.xShipAmount = "";
		this.xUploadName = "";
		this.xDeviceAuthURL = "";
		this.xDeviceData = "";
		this.xDeviceDataType = "";
		this.xData = "";
		this.xSerializationType = "";

		this.xLoadParamID = "";
		this.xContactless = false;
		this.xSendToFraud = false;
		this.xReturnMatchStatusOnly = false;

		this.xFleetOdometer = "";
		this.xFleetVehicleNumber = "";
		this.xFleetVehicleIdentificationNumber = "";
		this.xFleetCustomerData = "";
		this.xFleetDriverNumber = "";
		this.xFleetUserId = "";
		this.xFleetDepartmentNumber = "";
		this.xFleetLicenseNumber = "";
		this.xFleetEmployeeNumber = "";
		this.xFleetServiceLevel = "";
		this.xFleetJobId = "";

		this.xPrepaidGiftProgramId = "";
		this.xPrepaidGiftUpc = "";
		this.xAccountUpdaterEnabled = false;

		this.xServiceCity = "";
		this.xServiceState = "";
		this.xServicePostalCode = "";
		this.xServiceCountry = "";

		Logger.Log("New Transaction.Request");

		//Double check the regional settings - if Decimal separator is not ".", .Net will exception
		if(!(solvodexCore.Nz(1.2m, "").Contains(".")))
		{
			// Because every other constructor chains to this one, no Request of any kind can be
			// created while the current culture formats decimals without a period.
			throw new Exception("Please change the Region Decimal Symbol to a Period");  //Exception - Can't translated these (.Net issue)
			//No translation needed
		}

		//Set the Computer Properties
		xComputerName = solvodexCore.ComputerName();
		// Fills the base-class machine and user fields once per instance, before a chained
		// constructor applies its own values.
		xUserName = solvodexCore.Username();

	}

	/// <summary>
	/// Runs the parameterless constructor first, for defaults and the culture check. It then copies
	/// the four credential values that Validate checks before anything else.
	/// </summary>
	public Request(RequestSettings settings)
	:this()
	{
		//Set the Request Properties to the Settings
		this.xKey = settings.xKey;
		this.xVersion = settings.xVersion;
		this.xSoftwareName = settings.xSoftwareName;
		this.xSoftwareVersion = settings.xSoftwareVersion;
	}

	public Request(solvodexDictionary fullRequest)
	:this()
	{
		// Maps the dictionary entries onto this instance's properties through ToClass. It passes
		// AdditionalParameters along and lists the target members as properties. This runs after
		// the defaults, so mapped values replace the empty strings.
		fullRequest.ToClass(this, AdditionalParameters, solvodexDictionary.EnumListTypes.Properties);
	}

	/// <summary>
	/// Refuses to run if a command or reference number is already set, so it cannot silently
	/// overwrite a configured request. It then marks the request as a capture, stores refNum and
	/// sends it. Because refNum is stored, a second refNum-based helper on the same instance fails
	/// the Refnum guard.
	/// </summary>
	public Response QuickCapture(long refNum)
	{
		try
		{
			Logger.Log("Enter");

			//Set Command Type
			if (!this.xCommand.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Command");
				//No translation needed
			}
			if (!(this.xRefNum == 0))
			{
				throw new Exception("Property Already Set: Refnum");
				//No translation needed
			}
			// Validate checks the chosen command type. For example, QuickCapture(0) passes the
			// guard above, but Validate then fails with "xRefNum required", and ProcessAsync
			// returns that failure as a Response instead of throwing it.
			this.xCommandType = EnumCommandType.CC_Capture;

			//Set RefNum
			this.xRefNum = refNum;

			// Uses Process's default host argument and its 45000 ms timeout.
			return Process();
		}
		catch(Exception ex)
		{
			// Logs the exception, then throws whatever LogException_LogOnly returns, so callers
			// receive the logger's exception rather than the original throw site.
			throw modLogger.Logger.LogException_LogOnly(ex, "QuickCapture");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Guards the command, amount and token so none of them is overwritten, then sends a credit for
	/// that amount against the stored token.
	/// </summary>
	public Response QuickCredit(decimal amount, string token)
	{
		try
		{
			Logger.Log("Enter");

			//Set Command Type
			if (!this.xCommand.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Command");
				//No translation needed
			}
			if(!(this.xAmount == 0))
			{
				throw new Exception("Property Already Set: Amount");
				//No translation needed
			}
			if (!this.xToken.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Token");
				//No translation needed
			}
			// With a token present, Validate's CC_Credit branch skips its amount check, so an
			// amount of zero is not rejected before sending.
			this.xCommandType = EnumCommandType.CC_Credit;

			//Set Amount
			this.xAmount = amount;

			//Set Token
			this.xToken = token;

			return Process();
		}
		catch(Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "QuickCredit");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Works like QuickCredit but marks the request as a sale. The same three fields must be unset
	/// beforehand.
	/// </summary>
	public Response QuickSale(decimal amount, string token)
	{
		try
		{
			Logger.Log("Enter");

			//Set Command Type
			if (!this.xCommand.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Command");
				//No translation needed
			}
			if(!(this.xAmount == 0))
			{
				throw new Exception("Property Already Set: Amount");
				//No translation needed
			}
			if (!this.xToken.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Token");
				//No translation needed
			}
			this.xCommandType = EnumCommandType.CC_Sale;

			//Set Amount
			this.xAmount = amount;

			//Set Token
			this.xToken = token;

			return Process();
		}
		catch(Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "QuickSale");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Marks the request as a void of the transaction with the given reference number. Like the
	/// other refNum helpers, it needs xRefNum still at zero.
	/// </summary>
	public Response QuickVoid(long refNum)
	{
		try
		{
			Logger.Log("Enter");

			//Set Command Type
			if (!this.xCommand.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Command");
				//No translation needed
			}
			if (!(this.xRefNum == 0))
			{
				throw new Exception("Property Already Set: Refnum");
				//No translation needed
			}
			this.xCommandType = EnumCommandType.CC_Void;

			//Set RefNum
			this.xRefNum = refNum;

			return Process();
		}
		catch(Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "QuickVoid");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Checks both refNum and amount, since a refund stores both. Validate's CC_Refund branch
	/// itself requires only the nonzero refNum.
	/// </summary>
	public Response QuickRefund(long refNum, decimal amount)
	{
		try
		{
			Logger.Log("Enter");

			//Set Command Type
			if (!this.xCommand.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Command");
				//No translation needed
			}
			if (!(this.xRefNum == 0))
			{
				throw new Exception("Property Already Set: Refnum");
				//No translation needed
			}
			if(!(this.xAmount == 0))
			{
				throw new Exception("Property Already Set: Amount");
				//No translation needed
			}
			this.xCommandType = EnumCommandType.CC_Refund;

			//Set RefNum
			this.xRefNum = refNum;

			//Set Amount
			this.xAmount = amount;

			return Process();
		}
		catch(Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "QuickRefund");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Same guard-set-send pattern as QuickVoid, with the VoidRefund command type.
	/// </summary>
	public Response QuickVoidRefund(long refNum)
	{
		try
		{
			Logger.Log("Enter");

			//Set Command Type
			if (!this.xCommand.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Command");
				//No translation needed
			}
			if (!(this.xRefNum == 0))
			{
				throw new Exception("Property Already Set: Refnum");
				//No translation needed
			}
			this.xCommandType = EnumCommandType.CC_VoidRefund;

			//Set RefNum
			this.xRefNum = refNum;

			return Process();
		}
		catch(Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "QuickVoidRefund");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Same guard-set-send pattern as QuickVoid, with the VoidRelease command type.
	/// </summary>
	public Response QuickVoidRelease(long refNum)
	{
		try
		{
			Logger.Log("Enter");

			//Set Command Type
			if (!this.xCommand.IsNullOrEmpty())
			{
				throw new Exception("Property Already Set: Command");
				//No translation needed
			}
			if (!(this.xRefNum == 0))
			{
				throw new Exception("Property Already Set: Refnum");
				//No translation needed
			}
			this.xCommandType = EnumCommandType.CC_VoidRelease;

			//Set RefNum
			this.xRefNum = refNum;

			return Process();
		}
		catch(Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "QuickVoidRelease");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Turns a host name into an eHost value and hands off to the eHost overload. Conversion errors
	/// are logged and rethrown in the logger's form.
	/// </summary>
	public Response Process(string host = "", int timeout = 45000)
	{
		try
		{
			Logger.Log("Enter");

			return Process(xGateway.modGateway.Host_eHost(host), timeout);
		}
		catch (Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "Process");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Synchronous wrapper. It blocks on ProcessAsync's Task through .Result, and it has no catch
	/// block because ProcessAsync turns its own failures into a Response.
	/// </summary>
	public Response Process(eHost host, int timeout = 45000)
	{
        try
		{
			Logger.Log("Enter");

            // The awaited post inside ProcessAsync uses ConfigureAwait(false), so its continuation
            // does not need the caller's synchronization context, which this .Result call is
            // holding.
            return ProcessAsync(host, timeout).Result;
        }
        finally
        {
            Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Validates the request, serializes its properties, posts them to the gateway URL for the host
	/// and wraps the reply in a Response. A failed post or an empty reply sends it into
	/// failed-to-connect recovery. Any other exception becomes an exception Response, and the
	/// completion callback runs last in every case.
	/// </summary>
	public async Task<Response> ProcessAsync(eHost host, int timeout = 45000)
	{
        // Declared outside the try so the finally block can pass whatever response was produced to
        // OnTransactionComplete.
        Response processResponse = null;

        try
		{
			Logger.Log("Enter");

			// Runs before serialization. Validate can change fields, for example blanking
			// xSecurityPIN or filling xHash for Fraud_Adjust, and those changes must be in the
			// dictionary built next.
			this.Validate();

			solvodexDictionary sendRequest = new(this, solvodexDictionary.EnumListTypes.Properties);

			// Only the outgoing dictionary is changed. The object's own xSoftwareVersion keeps its
			// value, so repeated sends do not keep adding the suffix.
			sendRequest["xSoftwareVersion"] = solvodexCore.F("{0} (IS: {1})",
				sendRequest["xSoftwareVersion"], // Original "version" of the software
				"2.88.2606.10129"); // Infrastructure service version

			// Only for EBT sales, stored balance data fills the keys the request leaves null or
			// empty. Values already present in the request win. For example, a blank key gets the
			// stored value, but a set key is kept.
			if ((MyTempStore is not null) && (this.xCommandType.In(EnumCommandType.Ebtw_Sale)))
			{
                // Original methodology prior to asynchronousness
                foreach (var kvp in MyTempStore.ToDictionary())
                {
                    if (sendRequest.TryGetValue(kvp.Key).IsNullOrEmpty())
                    {
                        Logger.Log($"Using: {kvp.Key}");
                        sendRequest[kvp.Key] = kvp.Value;
                    }
                }
            }

            // Recorded before the post and passed to the recovery call, so recovery knows when
            // this attempt began.
            var requestStartTime = NowLambda();
			xEMV.EnumHostDecision hostDecision = default;

			Logger.Log("Start");

			try
			{
				// Any exception from the post, including a timeout, is caught below instead of
				// reaching the outer catch, so a Response always exists after this block.
				processResponse = new(
					await this.xWeb.PostAsync(
                        args: sendRequest,
                        url: UrlGateway(host),
                        timeout: timeout)
					.ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				modLogger.Logger.LogException_LogOnly(ex, "ProcessAsync");

				// The Response is built from the exception and flagged as a connection failure,
				// and the local decision sends it into the recovery step below.
				processResponse = new(ex);
				processResponse.xFailedToConnect = true;
				hostDecision = xEMV.EnumHostDecision.FailedToConnect;
			}

			Logger.Log("End");
			Logger.Log($"Response: {processResponse.FormattedResponse()}");

			// A reply with no reference number, result or status is treated the same as a failed
			// connection, so it also goes through recovery.
			if (processResponse.xRefNum.IsNullOrEmpty()
				&& processResponse.xResult.IsNullOrEmpty()
				&& processResponse.xStatus.IsNullOrEmpty())
			{
				Logger.Log($"Empty Response: {processResponse.ToURLEncoded()}");

                hostDecision = xEMV.EnumHostDecision.FailedToConnect;
            }

            if (hostDecision == xEMV.EnumHostDecision.FailedToConnect)
            {
                try
                {
                    // Recovery replaces the response only if it succeeds. If it throws, the error
                    // is logged and the earlier exception or empty response is returned unchanged.
                    processResponse = modGateway.RequestFailedToConnectRecovery(this, requestStartTime, host);
                }
                catch (Exception ex)
                {
					modLogger.Logger.LogException_LogOnly(ex, "ProcessAsync");
				}
            }

			return processResponse;
		}
		catch (Exception ex)
		{
			modLogger.Logger.LogException_LogOnly(ex, "ProcessAsync");

			// Failures outside the post, such as a Validate exception, are returned as an
			// exception Response instead of being thrown. Callers must inspect the Response to see
			// validation errors.
			processResponse = new(modGateway.ExceptionResponse(ex));

			return processResponse;
		}
		finally
		{
			try
			{
				// The callback runs even when an exception Response was produced, because this is
				// the finally block. Its own errors are logged here and never replace the return
				// value.
				if (this.OnTransactionComplete is not null)
				{
					this.OnTransactionComplete(this, processResponse);
				}
			}
			catch (Exception ex)
			{
				modLogger.Logger.LogException_LogOnly(ex, "ProcessAsync");
			}

			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Sets xExp from a month and a two- or four-digit year. When validate is true, it throws if
	/// the card expired before this month.
	/// </summary>
	public void SetExpirationDate(int month, int year, bool validate)
	{
		int _year = year;
		//Quick year Translation
		if (_year <= 99)
		{
			// A year of 99 or less gets the current century's first two digits. For example, year
			// 7 with current prefix 20 becomes 2007 after padding to "07". Month must be 1 to 12,
			// or the DateTime constructor throws.
			_year = solvodexCore.NzInt(NowLambda().ToString( "yyyy").xLeft(2) + year.ToString().PadLeft(2,'0'), 0);
			// If that guess is more than 25 years in the past, the next century is used instead,
			// so two-digit years map into a window of 25 years back and about 75 years ahead.
			if(new DateTime(_year, month, 1).CompareTo(NowLambda().AddYears(-25)) < 0)
			{
				_year += 100;
			}
		}

		DateTime expireDate = new DateTime(_year, month, 1);
		// The card stays valid through the last day of its expiry month. With month 3, the cutoff
		// is the first of month 4, and only a current time after that cutoff throws.
		if (validate && NowLambda().CompareTo(expireDate.AddMonths(1)) > 0)
		{
			throw new InvalidValueException("Expiration Date Must Be In Future");  //Exception - Can't translated these (.Net issue)
			//No translation needed
		}

		// Stored as two-digit month and year, so month 3 of year 2027 becomes "0327".
		xExp = expireDate.ToString("MMyy");

		return;
	}

	/// <summary>
	/// Only stores the reference. The stored data is merged into the outgoing dictionary by
	/// ProcessAsync, and only for Ebtw_Sale.
	/// </summary>
	public void SetBalanceData(TempStore data)
	{
		try
		{
			Logger.Log("Enter");

			MyTempStore = data;

			return;
		}
		catch(Exception ex)
		{
			throw modLogger.Logger.LogException_LogOnly(ex, "SetBalanceData");
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	/// <summary>
	/// Checks the four credentials in a fixed order, then the fields the command type needs. It
	/// throws on the first missing or invalid value and returns quietly when all pass. The command
	/// types in the final group need only the credentials, and an unlisted command type throws
	/// NotSupportedException.
	/// </summary>
	protected void Validate()
	{
		if (xKey.IsNullOrEmpty())
		{
			throw new MissingRequiredValueException("Required: xKey");  //Exception - No additional translation needed (hardcoded)
		}

		if (this.xVersion.IsNullOrEmpty())
		{
			throw new MissingRequiredValueException("Required: xVersion");  //Exception - No additional translation needed (hardcoded)
		}

		if (xSoftwareName.IsNullOrEmpty())
		{
			throw new MissingRequiredValueException("Required: xSoftwareName");  //Exception - No additional translation needed (hardcoded)
		}

		if (xSoftwareVersion.IsNullOrEmpty())
		{
			throw new MissingRequiredValueException("Required: xSoftwareVersion");  //Exception - No additional translation needed (hardcoded)
		}

		// The first matching case decides the result. Each case either throws or returns, so no
		// later check runs.
		switch (this.xCommandType)
		{
			case EnumCommandType.None:
				 //Command Type
				throw new MissingRequiredValueException("xCommand required");  //Exception - Can't translated these (.Net issue)

			// For card sales, auths, post-auths and credits, a present xOOSIdentifier returns at
			// once and skips both the card and amount checks.
			case EnumCommandType.CC_Sale:
			case EnumCommandType.CC_AuthOnly:
			case EnumCommandType.CC_PostAuth:
			case EnumCommandType.CC_Credit:
				//OOS
				if (!this.TryGetValue("xOOSIdentifier").IsNullOrEmpty())
				{
					//Pass
					return;
				}
				//CC
				else if (xCardNum.IsNullOrEmpty() || (!xCardNum.Trim().ContainsNonNumeric() && xExp.IsNullOrEmpty()))
				{
					// The outer test is true when there is no card number, or when an all-numeric
					// card number has no expiry. Even then, a magstripe, a token or the
					// incremental flag is enough to pass.
					if (xMagstripe.IsNullOrEmpty() && this.xToken.IsNullOrEmpty() && !xIncremental)
					{
						throw new MissingRequiredValueException("Card Number and Expiration Date Required");  //Exception - No additional translation needed (hardcoded)
					}
				}
				//Amount
				if (xToken.IsNullOrEmpty() && xAmount <= 0)
				{
					// This amount check runs only without a token. A token sale with an amount of
					// zero therefore passes validation.
					throw new InvalidValueException("Amount must be greater than 0");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			// EBT and online EBT commands need a card source (number, magstripe or token) and a
			// positive amount. Expiry is not checked.
			case EnumCommandType.Ebtfs_AuthOnly:
			case EnumCommandType.Ebtfs_Sale:
			case EnumCommandType.Ebtfs_Return:
			case EnumCommandType.Ebtfs_Credit:
			case EnumCommandType.Ebtfs_Voucher:
			case EnumCommandType.Ebtcb_AuthOnly:
			case EnumCommandType.Ebtcb_Cash:
			case EnumCommandType.Ebtcb_Sale:
			case EnumCommandType.Ebtw_AuthOnly:
			case EnumCommandType.Ebtw_Capture:
			case EnumCommandType.Ebtw_Voucher:
			case EnumCommandType.EbtOnline_Initiate:
				//Card Number
				if (xCardNum.IsNullOrEmpty() && xMagstripe.IsNullOrEmpty() && xToken.IsNullOrEmpty())
				{
					throw new MissingRequiredValueException("Card Number Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				//Amount
				if (xAmount <= 0)
				{
					throw new InvalidValueException("Amount must be greater than 0");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			// Follow-up operations on an earlier transaction need only its nonzero reference
			// number. The amount is not checked here, even for CC_Refund.
			case EnumCommandType.CC_Capture:
			case EnumCommandType.CC_VoidRelease:
			case EnumCommandType.CC_Void:
			case EnumCommandType.CC_CreditVoid:
			case EnumCommandType.CC_Refund:
			case EnumCommandType.CC_VoidRefund:
			case EnumCommandType.Check_Void:
			case EnumCommandType.Ebtfs_Void:
			case EnumCommandType.Ebtcb_Void:
			case EnumCommandType.Ebtw_Void:
			case EnumCommandType.CC_Adjust:
			case EnumCommandType.Check_Adjust:
			case EnumCommandType.CC_Uncapture:
				//RefNum
				if (this.xRefNum == 0)
				{
					throw new MissingRequiredValueException("xRefNum required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			case EnumCommandType.CC_Save:
				//Card Number
				if (xCardNum.IsNullOrEmpty() && xMagstripe.IsNullOrEmpty() && xToken.IsNullOrEmpty())
				{
					throw new MissingRequiredValueException("Card Number Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				//Exp
				if (!xCardNum.IsNullOrEmpty() && !xCardNum.xLeft(6).IsEbtOrEwicBin() && xExp.IsNullOrEmpty())
				{
					// Expiry is required only for a keyed card number whose first six digits
					// IsEbtOrEwicBin does not match. Magstripe and token saves skip this check.
					throw new MissingRequiredValueException("Expiration Date Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			case EnumCommandType.CC_Balance:
				// Passes with a card number plus expiry, or with a magstripe or token alone. A
				// card number without expiry and with no other source fails.
				if ((!xCardNum.IsNullOrEmpty() && !xExp.IsNullOrEmpty()) || (!xMagstripe.IsNullOrEmpty() || !this.xToken.IsNullOrEmpty()))
				{
					//Pass - Not Required
				}
				else
				{
					throw new MissingRequiredValueException("Card Number and Expiration Date Required");  //Exception - Can't translated these (.Net issue)
				}
				return;

			case EnumCommandType.Ebtfs_Balance:
			case EnumCommandType.Ebtcb_Balance:
			case EnumCommandType.Ebtw_Balance:
				//Card Number
				if (xCardNum.IsNullOrEmpty() && xMagstripe.IsNullOrEmpty() && xToken.IsNullOrEmpty())
				{
					throw new MissingRequiredValueException("Card Number Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			case EnumCommandType.Check_Sale:
			case EnumCommandType.Check_Credit:
				//Checking Account
				if (xRouting.IsNullOrEmpty() || xAccount.IsNullOrEmpty())
				{
					// When routing or account is missing, a token or MICR value still satisfies
					// the account check. A positive amount is then required whatever the source.
					if (xToken.IsNullOrEmpty() && xMICR.IsNullOrEmpty())
					{
						throw new MissingRequiredValueException("Checking Account Info Required");  //Exception - Can't translated these (.Net issue)
						//No translation needed
					}
				}
				//Amount
				if (xAmount <= 0)
				{
					throw new InvalidValueException("Amount must be greater than 0");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			// Unlike Check_Sale, saving a check account accepts routing with account, or a token.
			// A MICR value alone does not pass here.
			case EnumCommandType.Check_Save:
				//Checking Account
				if ((!xRouting.IsNullOrEmpty()) && (!xAccount.IsNullOrEmpty()) || (!xToken.IsNullOrEmpty()))
				{
					//Pass - Not Required
				}
				else
				{
					throw new MissingRequiredValueException("Checking Account Info Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			// Needs any one of card number, magstripe or token, and nothing else.
			case EnumCommandType.Fraud_Submit:
			case EnumCommandType.Gift_Balance:
			case EnumCommandType.CC_Authenticate3D:
				//Card Number
				if ((!xCardNum.IsNullOrEmpty()) || (!xMagstripe.IsNullOrEmpty()) || (!xToken.IsNullOrEmpty()))
				{
					//Pass - Not Required
				}
				else
				{
					throw new MissingRequiredValueException("Card Number Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			case EnumCommandType.Fraud_ReSubmit:
				//RefNum
				if (this.xRefNum == 0)
				{
					throw new MissingRequiredValueException("Refnum Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			case EnumCommandType.Gift_Issue:
			case EnumCommandType.Gift_Redeem:
				if (xCardNum.IsNullOrEmpty() && (xMagstripe.IsNullOrEmpty()) && (xToken.IsNullOrEmpty()))
				{
					throw new MissingRequiredValueException("Card Number Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}

				// Only zero is rejected, so a negative amount passes this check for gift issue and
				// redeem.
				if (this.xAmount == 0)
				{
					throw new MissingRequiredValueException("Amount Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;

			// The security PIN or hash is required only when xVersion is exactly "4.5.3". Any
			// other version skips straight to clearing the PIN.
			case EnumCommandType.Fraud_Adjust:
				//Validate
				if (this.xVersion == "4.5.3")
				{
					//Validate Data
					if (xSecurityPIN.IsNullOrEmpty() && xHash.IsNullOrEmpty())
					{
						throw new MissingRequiredValueException("SecurityPIN/Hash Required");  //Exception - Can't translated these (.Net issue)
						//No translation needed
					}

					//Default Values
					if(xHash.IsNullOrEmpty())
					{
						// The hash input is the lower-cased command with underscores turned into
						// colons, followed by invoice, PIN and amount. For example, command
						// "Fraud_Adjust", invoice "A1", PIN "9" and amount 5.00 give MD5 of
						// "fraud:adjustA195.00". The decimal's text depends on the period
						// separator that the constructor insists on.
						xHash = MD5(solvodexCore.Nz(xCommand, "").ToLower().Replace("_", ":") + xInvoice + xSecurityPIN + this.xAmount);
					}
				}

				//Clear Values
				xSecurityPIN = "";
				// The PIN is blank by now whatever the version. Because ProcessAsync builds its
				// dictionary after Validate, the blank value is what gets sent.
				return;

			case EnumCommandType.Gift_Activate:
				//Card Number
				if ((!xCardNum.IsNullOrEmpty()) || (!xMagstripe.IsNullOrEmpty()) || (!xToken.IsNullOrEmpty()))
				{
					//Pass - Not Required
				}
				else
				{
					throw new MissingRequiredValueException("Card Number Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				return;
			// A signature upload needs both the reference number of the signed transaction and a
			// signature.
			case EnumCommandType.Trn_Signature:
				//RefNum
				if (this.xRefNum == 0)
				{
					throw new MissingRequiredValueException("Refnum Required");  //Exception - Can't translated these (.Net issue)
					//No translation needed
				}
				//Signature
				if (!xSignature.IsNullOrEmpty())
				{
					//Pass - Not Required
				}
				else
				{
					throw new MissingRequiredValueException("Signature Required");
				}
				return;

			// Cash and crypto need only a nonzero amount. Negative values are not rejected.
			case EnumCommandType.Cash_Sale:
			case EnumCommandType.Crypto_Initiate:
				if (this.xAmount == 0)
				{
					throw new MissingRequiredValueException("Amount Required");
				}
				return;

			// Both the reference number and a nonzero amount are required, and they are checked in
			// that order.
			case EnumCommandType.Check_Refund:
			case EnumCommandType.CC_SplitCapture:
				if (this.xRefNum == 0)
				{
					throw new MissingRequiredValueException("Refnum Required");
				}

				if (this.xAmount == 0)
				{
					throw new MissingRequiredValueException("Amount Required");
				}
				return;

			case EnumCommandType.Check_VoidRefund:
			case EnumCommandType.CC_AuthClose:
				if (this.xRefNum == 0)
				{
					throw new MissingRequiredValueException("Refnum Required");
				}
				return;

			// An EBT sale in this form checks only for a positive amount. Card data is not
			// required here, and ProcessAsync can add stored balance data to the request.
			case EnumCommandType.Ebtw_Sale:
				if (xAmount <= 0)
				{
					throw new InvalidValueException("Amount must be greater than 0");
				}
				return;

			// These commands pass with the credentials alone.
			case EnumCommandType.CC_Settle:
			case EnumCommandType.Report_Close:
			case EnumCommandType.Report_CurDay:
			case EnumCommandType.Report_PrevDay:
			case EnumCommandType.Report_ThirdDay:
			case EnumCommandType.Fraud_Save:
			case EnumCommandType.Gift_AddCard:
			case EnumCommandType.Gift_Deactivate:
			case EnumCommandType.Gift_UpdateCard:
			case EnumCommandType.Gift_Expire:
			case EnumCommandType.Grant_Void:
			case EnumCommandType.Grant_Refund:
			case EnumCommandType.Grant_Recommendation:
			case EnumCommandType.EMV_CAPK:
			case EnumCommandType.OOS_Validate:
			case EnumCommandType.EMV_AID:
			case EnumCommandType.CC_Encrypt:
			case EnumCommandType.Report_MerMCC:
			case EnumCommandType.Settle_Closed:
			case EnumCommandType.Xfer_Out:
			case EnumCommandType.Xfer_In:
			case EnumCommandType.Xfer_Void:
			case EnumCommandType.Settle_GetUnsettledBatches:
			case EnumCommandType.Settle_Batch:
			case EnumCommandType.Report_GetUnsettledBatches:
			case EnumCommandType.Settle_ClearingFile:
			case EnumCommandType.Settle_GetUnprocessedClearingFiles:
            case EnumCommandType.Settle_ProcessAckFile:
			case EnumCommandType.Admin_AuthenticateEngine:
			case EnumCommandType.Processor_Keys:
            case EnumCommandType.Xfer_OutRefund:
            case EnumCommandType.Xfer_InRefund:
				return;

			// Command types without a case, including any new enum values, are rejected here until
			// a case is added for them.
			default:
				throw new NotSupportedException("Command type not supported.");
		}
	}

	/// <summary>
	/// Parses line items from JSON or XML text and passes them to modGateway.AddLineItems for this
	/// request. Every failure is logged and rethrown unchanged.
	/// </summary>
	public void UpdateItems(string serializationType, string data)
	{
        try
		{
            Logger.Log("Enter");

			// Empty or whitespace-only data is rejected before the type is read, so the
			// missing-data error takes priority over an unsupported type.
			if (data.IsNullOrWhiteSpace())
			{
				throw new MissingRequiredValueException("Missing line items");
			}

			// The type name is matched case-insensitively, so "JSON" and "Xml" both work. A null
			// type falls to default and throws NotSupportedException.
			switch (serializationType?.ToLowerInvariant())
			{
                case "json":
                    try
                    {
						// MissingMemberHandling.Error makes any JSON property that LineItem lacks
						// raise JsonSerializationException, which is reported below with the
						// property's path.
						var lineItems = data.DeserializeJSON<List<LineItem>>(
                            new() { MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error });

                        // JSON text that is the literal null deserializes to null. The error
                        // message shows only the first 30 characters of the input.
                        if (lineItems is null)
                        {
                            throw new InvalidValueException($"Invalid line items: {data.Truncate(30, "...")}");
                        }

						modGateway.AddLineItems(this, lineItems);

                        return;
                    }
                    catch (Newtonsoft.Json.JsonSerializationException ex)
                    {
                        throw new InvalidValueException($"LineItems: Invalid field ({ex.Path})");
                    }
                case "xml":
                    // The XML is loaded into a DataSet, and only its first table is used as the
                    // item rows.
                    var dataSet = new DataSet();

                    dataSet.ReadXml(new StringReader(data));

                    var deserialized = dataSet.Tables[0];

                    foreach (DataColumn column in deserialized.Columns)
                    {
                        // Column names are compared case-insensitively against the allowed set. A
                        // single unknown column rejects the whole payload before any item is
                        // added.
                        if (!allowedLineItemColumns.Contains(column.ColumnName))
                        {
                            throw new InvalidValueException($"LineItems: Invalid Column({column.ColumnName})");
                        }
                    }

                    modGateway.AddLineItems(this, new DataView(deserialized));

					return;
				default:
					throw new NotSupportedException("LineItems: Unsupported Data Type");
			}
		}
		catch (Exception ex)
		{
			modLogger.Logger.LogException_LogOnly(ex, "UpdateItems");

			// A bare throw keeps the original exception and stack trace after logging, unlike the
			// Quick helpers, which throw the logger's result.
			throw;
		}
		finally
		{
			Logger.Log("Exit");
		}
	}

	#region Allowed Line Item Columns
	/// <summary>
	/// The XML line-item column whitelist used by UpdateItems. The OrdinalIgnoreCase comparer makes
	/// "xUnitPrice" and "xunitprice" match the same entry.
	/// </summary>
	static readonly HashSet<string> allowedLineItemColumns = new(StringComparer.OrdinalIgnoreCase)
	{
        "xdescription",
        "xupc",
        "xqty",
        "xunit",
        "xunitprice",
        "xcategorycode",
        "xsubcategory"
	};
	#endregion

	/// <summary>
	/// True when the data starts with "DFEE" in any letter case and is longer than 30 characters. A
	/// null argument throws, because StartsWith is called on it.
	/// </summary>
	private bool IsAugustaKBEmv(string data)
	{
		return data.StartsWith("DFEE", StringComparison.OrdinalIgnoreCase) &&
			   data.Length > 30;
	}

	/// <summary>
	/// True when the data starts with "9F39" in any letter case and also contains "DFEE23" in upper
	/// case, since Contains here is case-sensitive.
	/// </summary>
	private bool IsAugustaKBFallback(string data)
	{
        return data.StartsWith("9F39", StringComparison.OrdinalIgnoreCase) && data.Contains("DFEE23");
    }

	/// <summary>
	/// Maps the POS entry mode to a readable label. The code is taken from xTag9F39, falling back
	/// to xPOSEntryMode through Nz, and then from tag 9F39 in TLV magstripe data. Without any code,
	/// it guesses from the magstripe and card number fields.
	/// </summary>
	public string GetTransactionMode()
	{
		try
		{
			Logger.Log("Enter");

			var tag9F39 = solvodexCore.Nz(xTag9F39, xPOSEntryMode);

            // Parsing happens only when both fields are blank and the magstripe reads as EMV TLV
            // data. The hex is turned into bytes, the tags are parsed and tag 9F39 is looked up.
            if (tag9F39.IsNullOrWhiteSpace() && xMagstripe.IsEMVTLVData())
            {
                tag9F39 = xMagstripe.HexToBytes().ParseTags().TryGetValue("9F39");
            }

			// A null result becomes "", which selects the guessing branch. A whitespace-only value
			// matches no case and falls to the unknown label.
			switch (tag9F39 ?? "") // Upped from "xPOSEntryMode" to a more "real" value
			{
				case "":
					// EMV Before NULL
					if (!xMagstripe.IsNullOrEmpty() && xTerminalEntryCapability == "04")
					{
						// A magstripe with terminal entry capability "04" is a swipe. It is
						// labelled a fallback when IsEMVServiceCode reports an EMV service code.
						return ((xMagstripe.IsEMVServiceCode() ? "Fallback " : "") + "Swipe");
					}
					else if (IsAugustaKBEmv(xMagstripe))
					{
						// Checked in this order: an IsAugustaKBEmv match counts as a chip read,
						// before the fallback pattern and plain swipe are tried.
						return "Chip Read";
					}
					else if (IsAugustaKBFallback(xMagstripe))
					{
						return "Fallback Swipe";
					}
					else if (!xMagstripe.IsNullOrEmpty())
					{
						return "Swipe";
					}
					else if (!xCardNum.IsNullOrEmpty())
					{
						return "Keyed";
					}
					// Reached only with no code, no magstripe and no card number.
					return "Unknown Entry Mode";

				// Manual/Keyed Entry
				case "01":
					return "Keyed"; // Value = Keyed

				// POS Entry Mode
				case "02":
				// Codes "02" and "90" both mean swipe, with a "Fallback " prefix when the
				// magstripe carries an EMV service code. For example, "90" with an EMV service
				// code gives "Fallback Swipe".
				case "90":
					return ((xMagstripe.IsEMVServiceCode() ? "Fallback " : "") + "Swipe"); // Value = Swipe

				// Integrated Circuit Card (device that can read and write information to a smart card chip)
				case "05":
					return "Chip Read"; // Value = Chip Read
				
				// Integrated Circuit Card (device the card to be read via contactless device)
				case "07":
					return "EMV Contactless"; // Value = EMV Contactless

				// Fallback simple magnetic stripe
				case "80":
					return "Fallback Swipe"; // Value = Fallback Swipe

				// Magnetic (Contactless) Stripe
				case "91":
					return "MSD Contactless"; // Value MSD Contactless
			}

			// The label shows the Nz of the two fields, not a code parsed from TLV data. An
			// unrecognized code read from the magstripe therefore appears with the field value
			// instead.
			return solvodexCore.F("Unknown Entry Mode ({0})", solvodexCore.Nz(xTag9F39, xPOSEntryMode));

		}
		catch(Exception ex)
		{
			modLogger.Logger.LogException_LogOnly(ex, "GetTransactionMode");

			throw;
		}
		finally
		{
			Logger.Log("Exit");
		}
	}
}
