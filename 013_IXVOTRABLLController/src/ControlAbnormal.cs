/*
 * Keeps an ordered list of error codes with messages, where the newest entry is treated as the
 * most important; the controller counts as controllable only while the list is empty. Add replaces
 * any entry with the same code and appends it at the tail, Remove drops a code, and GetLastResult
 * reports the tail entry. Every member that touches the list locks its SyncRoot, and the private
 * lookup runs only inside those locks.
 */
using IXVOTRA.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace IXVOTRA.BLL.Controller
{
    /// <summary>
    /// Host/HandSet内部错误代码实用处理工具
    /// 该类主要目的在于目前还不知道哪条错误信息可能优先级更高的时候，抛掷异常，由代码优先级机制确定过程优先级不高的错误情况
    /// 如果设备异常的优先级更高，则会将优先级较低的错误清除
    /// </summary>
    public class ControlAbnormal
    {
        private record Abnormal(int ErrorCode, string Message); //Host/Handset内部自定义错误,错误次序越靠近队尾，优先级越高
        private List<Abnormal> _AbnormalList = new List<Abnormal>();//用于存放错误
        public int Count { get { lock (((ICollection)_AbnormalList).SyncRoot) { return _AbnormalList.Count; } } }//错误发生记录的总数
        public bool IsControlAble { get { return Count == 0; } }//表示不存在任何需要优先处理的问题

        public ControlAbnormal()
        {

        }

        /// <summary>
        /// 清空所有告警信息
        /// </summary>
        public void Clear()
        {
            lock(((ICollection)_AbnormalList).SyncRoot)
            {
                _AbnormalList.Clear();
            }
        }

        /// <summary>
        /// 寻找指定错误代码的记录。
        /// </summary>
        /// <param name="errCode">要寻找的错误代码</param>
        /// <returns>找到返回其索引；否则返回-1。</returns>
        private int FindIndex(int errCode)
        {
            // Linear scan from the head, with no lock of its own, so callers must already hold the
            // lock. Add removes any match before appending, so a code appears at most once and the
            // first hit is the only one.
            for (int i = _AbnormalList.Count, j = 0; j < i; j++)
                if (_AbnormalList[j].ErrorCode == errCode) return j;
            return -1;
        }

        /// <summary>
        /// 增加异常信息记录
        /// </summary>
        public void Add(int errCode, string msg)
        {
            lock(((ICollection)_AbnormalList).SyncRoot)
            {
                // Re-adding a code moves it to the tail: with codes 1, 2, 3 present, Add(1, …)
                // gives 2, 3, 1, and the new message replaces the old one.
                int index = FindIndex(errCode);
                if (index != -1)
                    _AbnormalList.RemoveAt(index);
                _AbnormalList.Add(new Abnormal(errCode, msg));
            }
        }

        /// <summary>
        /// 增加异常信息记录
        /// </summary>
        /// <param name="errRecord">错误代码与错误信息</param>
        public void Add((int, string) errRecord)
        {
            Add(errRecord.Item1, errRecord.Item2);
        }

        /// <summary>
        /// 去掉某个异常信息记录
        /// </summary>
        /// <param name="errCode">要移除错误记录的代码</param>
        public void Remove(int errCode)
        {
            lock (((ICollection)_AbnormalList).SyncRoot)
            {
                int index = FindIndex(errCode);
                if (index != -1)
                    _AbnormalList.RemoveAt(index);
            }
        }

        /// <summary>
        /// 获取最近的一条错误
        /// </summary>
        public XResult GetLastResult()//取出可能最高优先级的错误结果
        {
            lock (((ICollection)_AbnormalList).SyncRoot)
            {
                int count = _AbnormalList.Count;
                // Returns null, not a success result, when no error is recorded.
                if (count > 0)
                {
                    Abnormal abnormal = _AbnormalList[count - 1];
                    return new XResult(abnormal.ErrorCode, abnormal.Message);
                }
                else
                    return null;
            }
        }

    }
}
