using System;

namespace PPC.Protocol
{
	public class CommandRequest
    {
		/// <summary>
		/// 命令请求的文本
		/// </summary>		
		private string _Message;
		/// <summary>
		/// 命令请求的文本
		/// </summary>
		public string Message
		{
			get
			{
				return _Message;
			}
			set 
			{
				_Message = value;
			}
		}

		/// <summary>
		/// 命令请求
		/// </summary>
		private Obdalio.Comm.Server.IRequest _Request;
		/// <summary>
		/// 上下文
		/// </summary>
		public Obdalio.Comm.Server.IRequest Request
		{
			get
			{
				return _Request;
			}
			set
			{
				_Request = value;
			}
		}

		/// <summary>
		/// 命令传递过来的COMMAND部分
		/// </summary>
		public string Header
		{
			get;
			private set;
		} = string.Empty;

		/// <summary>
		/// 命令传递过来的COMMAND部分解释
		/// </summary>
		public RequestHeaderInfo HeaderInfo { get; private set; }


		/// <summary>
		/// 析取参数部分的解释
		/// </summary>
		public RequestParameterInfo ParameterInfo { get; private set; }

		/// <summary>
		/// 命令部分是否以Question mark(?)结束的
		/// </summary>
		public bool IsQuery { get; private set; } = false;


		/// <summary>
		/// 以消息，上下文，是否是查询类型, 命令部分，是否是回显类型等参数构造一个CommandRequest对象
		/// </summary>
		/// <param name="msg">MPC客户端发来的消息</param>
		/// <param name="request">NNG上下文</param>
        public CommandRequest(string msg, Obdalio.Comm.Server.IRequest request)
        {
			_Message = msg;
			_Request = request;
			if (!string.IsNullOrEmpty(msg))
			{
				msg = msg.Trim();
				// Only the COM1 parser runs, so a header ends at the first '='.
				ProcessCOM1PortCommand(msg, request);
			}
			// Runs even when msg is null or empty; Header then stays string.Empty and the parse
			// yields an empty header.
			HeaderInfo = RequestHeaderInfo.Parse(Header);
		}

		/// <summary>
		/// 解释来自COM1端口的命令信息
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="request"></param>
		private void ProcessCOM1PortCommand(string msg, Obdalio.Comm.Server.IRequest request)
		{
			// Only a message without '=' is a query: "VOL" asks, "VOL=15" sets.
			int equalSignIdx = msg.IndexOf('=');
			IsQuery = equalSignIdx == -1;
			if (equalSignIdx != -1)
			{
				Header = msg.Substring(0, equalSignIdx);
				string paramText = msg.Substring(equalSignIdx + 1);
				// ParameterInfo stays null when no '=' is present, so callers must null-check it.
				ParameterInfo = RequestParameterInfo.Parse(paramText);
			}
			else
			{
				Header = msg;
			}
		}

		/// <summary>
		/// 解释来自USER端口的命令信息
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="request"></param>
		private void ProcessIEEE488PortCommand(string msg, Obdalio.Comm.Server.IRequest request)
		{
			///获取COMMAND部分
			if (!string.IsNullOrEmpty(msg))
			{
				msg = msg.Trim();
				int spaceIdx = msg.IndexOf(' ');
				if (spaceIdx != -1)
				{
					Header = msg.Substring(0, spaceIdx);
					string paramText = msg.Substring(spaceIdx + 1);
					ParameterInfo = RequestParameterInfo.Parse(paramText);
				}
				else
				{
					Header = msg;
				}
			}

			// Header is still string.Empty when msg is empty, so EndsWith is never called on null.
			if(Header.EndsWith('?'))
			{
				IsQuery = true;
			}
		}

	}
}
