/*
 * Carries the parameters of spSaveTemperatureHumidity. Seven inputs give a controller IP, a
 * temperature and a humidity reading, and a status and a limit for each reading. An integer Result
 * is the output. Every reading, status and limit is a plain Int, so a fractional reading has to be
 * made a whole number before it is set.
 */
using com.Dorravo.Leams.DB;

namespace com.Dorravo.Leams.DB.Db
{
	public class SaveTemperatureHumidity
	{
		private string __ip;
		private int __temperature;
		private int __humidity;
		private int __temperatureStatus;
		private int __humidityStatus;
		private int __temperatureLimit;
		private int __humidityLimit;
		private int __result;

		[Field(FieldAttributeType.PARAM, 1, "IP",	System.Data.SqlDbType.VarChar,	20,	System.Data.ParameterDirection.Input)]
		public string IP
		{
			get {return __ip;}
			set {__ip = value;}
		}

		[Field(FieldAttributeType.PARAM, 2, "Temperature",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int Temperature
		{
			get {return __temperature;}
			set {__temperature = value;}
		}

		[Field(FieldAttributeType.PARAM, 3, "Humidity",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int Humidity
		{
			get {return __humidity;}
			set {__humidity = value;}
		}

		[Field(FieldAttributeType.PARAM, 4, "TemperatureStatus",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int TemperatureStatus
		{
			get {return __temperatureStatus;}
			set {__temperatureStatus = value;}
		}

		/// <summary>
		/// The ordinals group the values by measure. TemperatureLimit is 5 and HumidityStatus is 6,
		/// even though the fields above declare both statuses before both limits.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 5, "TemperatureLimit",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int TemperatureLimit
		{
			get {return __temperatureLimit;}
			set {__temperatureLimit = value;}
		}

		[Field(FieldAttributeType.PARAM, 6, "HumidityStatus",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int HumidityStatus
		{
			get {return __humidityStatus;}
			set {__humidityStatus = value;}
		}

		[Field(FieldAttributeType.PARAM, 7, "HumidityLimit",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Input)]
		public int HumidityLimit
		{
			get {return __humidityLimit;}
			set {__humidityLimit = value;}
		}

		/// <summary>
		/// Result is the only output, at ordinal 8. Its values come from the stored procedure.
		/// </summary>
		[Field(FieldAttributeType.PARAM, 8, "Result",	System.Data.SqlDbType.Int,	4, System.Data.ParameterDirection.Output)]
		public int Result
		{
			get {return __result;}
			set {__result = value;}
		}

		[Field(FieldAttributeType.COMMAND)]
		public string DefaultCommand
		{
			get {return "spSaveTemperatureHumidity";}
		}

		/// <summary>
		/// Each int starts at 0 and the IP starts as an empty string, so a reading left unset holds
		/// 0 rather than an undefined value.
		/// </summary>
		public SaveTemperatureHumidity()
		{
			__ip = "";
			__temperature = 0;
			__humidity = 0;
			__temperatureStatus = 0;
			__temperatureLimit = 0;
			__humidityStatus = 0;
			__humidityLimit = 0;
			__result = 0;
		}
	}
}
