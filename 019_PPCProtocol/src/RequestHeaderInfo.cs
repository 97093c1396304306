/*
 * Parses a request header into query and echo flags, a lowercased header with its numeric suffix
 * removed, and its root and parent node paths. Parse strips a trailing '?' and then a trailing
 * ":ECHO" in any case. The constructor lowercases the rest and lets ProcessSuffix cut out the
 * first run of digits, storing it in NumericSuffix and in a per-node table read through the
 * indexer. Example: "VVP12?" gives IsQuery, headers "vvp?" and "vvp", NumericSuffix 12, and
 * this["VVP"] 12.
 */
using System;
using System.Collections.Generic;

namespace PPC.Protocol
{
	/// <summary>
	/// 解释COMMAND HEADER的类
	/// </summary>

    public class RequestHeaderInfo
    {
		/// <summary>
		/// 查询类型的command
		/// </summary>
		public bool IsQuery { get; private set; }

		/// <summary>
		/// 命令回显标记
		/// </summary>
		public bool IsEcho { get; private set; }

		/// <summary>
		/// 根节点
		/// </summary>
		public string RootNodeText { get; private set; }

		/// <summary>
		/// 除了当前的末尾节点名外的父节点树(不包含最后面的一个冒号)
		/// </summary>
		public string ParentNodeTree { get; private set; }

		/// <summary>
		/// 原始的Command Header(含query mark)
		/// </summary>
		public string OriginalHeader { get; private set; }

		/// <summary>
		/// 处理过后的header(含query mark)
		/// </summary>
		public string PreporcessedHeaderWithQueryFlag { get; private set; }

		/// <summary>
		/// 处理过后的header(不含query mark)
		/// </summary>
		public string PreporcessedHeaderWithoutQueryFlag { get; private set; }

		/// <summary>
		/// 数字后辍部分的值
		/// </summary>
		public int NumericSuffix { get; private set; }

		/// <summary>
		/// 以Command的Node节点的名称({Root}:{Non-Termianl Node1}:{Termianl Node})
		/// 的方式取出Command后辍标示的数字部分
		/// </summary>
		/// <param name="nodeText"></param>
		/// <returns></returns>
		public int this[string nodeText]
        {
			get
			{
				int suffix;
				if (_NodeNumericSuffix != null && _NodeNumericSuffix.TryGetValue(nodeText.ToLower(), out suffix))
				{
					return suffix;
				}
				// A node with no recorded suffix reads as 1, while NumericSuffix stays 0 when the
				// header has no digits.
				return 1;
			}
			private set 
			{
				if (_NodeNumericSuffix == null)
					_NodeNumericSuffix = new Dictionary<string, int>();
				_NodeNumericSuffix[nodeText.ToLower()] = value;
			}
		}

		/// <summary>
		/// 节点和后辍的对照表
		/// </summary>
		private Dictionary<string, int> _NodeNumericSuffix = null;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="isEcho">是否回显类型</param>
		/// <param name="isQuery">是否是Query形式</param>
		/// <param name="header">未处理的Header</param>
		/// <param name="preprocessedHeader">已经处理的Header</param>
		public RequestHeaderInfo(bool isEcho, bool isQuery, string header, string preprocessedHeader)
        {
			IsEcho = isEcho;
			IsQuery = isQuery;
			OriginalHeader = header;

			// Lowercasing before ProcessSuffix keeps table keys in the same case as the indexer's
			// lookups.
			preprocessedHeader = preprocessedHeader.ToLower();
			preprocessedHeader = ProcessSuffix(preprocessedHeader);

			PreporcessedHeaderWithQueryFlag = IsQuery ? (preprocessedHeader + "?") : preprocessedHeader;
			PreporcessedHeaderWithoutQueryFlag = preprocessedHeader;

			// Example: "sour:volt:lev" gives root "sour" and parent tree "sour:volt"; a header
			// without a colon leaves both empty.
			int colonIdx = preprocessedHeader.IndexOf(':');
			if (colonIdx != -1)
				RootNodeText = preprocessedHeader.Substring(0, colonIdx);
			else
				RootNodeText = string.Empty;

			int lastColonIndex = preprocessedHeader.LastIndexOf(':');
			if(lastColonIndex !=-1)
			{
				ParentNodeTree = preprocessedHeader.Substring(0, lastColonIndex);
			}
			else
			{
				ParentNodeTree = string.Empty;
			}
		}

		/// <summary>
		/// 设置数字后辍字典
		/// </summary>
		/// <param name="suffixDic"></param>
		internal void SetNumericSuffixDic(Dictionary<string, int> suffixDic)
		{
			// Replaces the whole table, including entries ProcessSuffix already recorded.
			_NodeNumericSuffix = suffixDic;
		}

		/// <summary>
		/// 解析命令请求的Header(已经剥去了参数部分)
		/// </summary>
		/// <param name="reqCmdHeader">命令请求的头部</param>
		/// <returns></returns>
		public static RequestHeaderInfo Parse(string reqCmdHeader)
		{
			bool queryFlag = false;
			bool echoFlag = false;
			///去除两端的空白
			reqCmdHeader = reqCmdHeader.Trim();
			///文本变量存储
			string temp = reqCmdHeader;
			///文本的长度
			int tempLen = temp.Length;

			///查询标记后辍(只能以字符用？结尾）
			if (temp.EndsWith('?'))
			{
				queryFlag = true;
				temp = temp.Remove(tempLen - 1);
				tempLen--;
			}
			///回显后辍(:ECHO)
			if (tempLen > 5)
			{
				// Needs more than five characters, so a bare ":ECHO" stays in the header;
				// "MEAS:ECHO?" becomes query and echo with header "MEAS".
				int subStart = tempLen - 5;
				int subLen = 5;
				if (string.Compare(":ECHO", 0, temp, subStart, subLen, 
					ignoreCase: true) == 0)
				{
					echoFlag = true;
					temp = temp.Remove(tempLen - 5);
				}
			}
			return new RequestHeaderInfo(echoFlag, queryFlag, reqCmdHeader, temp);
		}

		/// <summary>
		/// 处理节点数字后辍
		/// </summary>
		/// <param name="header"></param>
		/// <returns></returns>
		internal string ProcessSuffix(string header)
		{
			///寻找字符串中第一个数字下标
			///如果不存在数字后置，则直接返回header
			int numberIdx = header.IndexOfAny("0123456789".ToCharArray());
			string strHeader = header;

			if (numberIdx != -1)
			{
				///分析数字后辍
				int numberEnd = numberIdx;
				// Only the first digit run is taken: "ch2:v3" records this["ch"] = 2 and returns
				// "ch:v3", keeping later digits.
				while (numberEnd < header.Length && header[numberEnd] >= '0' && header[numberEnd] <= '9')
					numberEnd++;
				// The key is all text before the first digit, parent path included, so "sour:ch2"
				// is stored under "sour:ch".
				int suffix = int.Parse(header.Substring(numberIdx, numberEnd - numberIdx));
				///头部离开后辍
				strHeader = header.Remove(numberIdx);
				///将表头和数字后辍加入到数字后辍字典中
				this[strHeader] = suffix;
				strHeader += header.Substring(numberEnd);

				///返回没有后辍的表头
				NumericSuffix= suffix;				
			}

			return strHeader;
		}
	}
}
