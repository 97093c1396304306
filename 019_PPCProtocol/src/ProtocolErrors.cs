// The error enums of the SCPI error queue are Valraren.Protocol's (028): PPC.Protocol is the same engine.
global using CommandError = Valraren.Protocol.CommandError;
global using DeviceSpecificError = Valraren.Protocol.DeviceSpecificError;
global using ErrorType = Valraren.Protocol.ErrorType;
global using ExecutionError = Valraren.Protocol.ExecutionError;
global using QueryError = Valraren.Protocol.QueryError;
