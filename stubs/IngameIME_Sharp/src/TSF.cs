// Stand-in for IngameIME_Sharp: opens the window's input method and hands its candidate list to the caller, read through Windows' IMM32.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace IngameIME_Sharp
{
    public class refCandidateList
    {
        public List<string> Candidates { get; } = new List<string>();
    }

    public delegate void CandidateListHandler(refCandidateList list);

    public class CandidateListWrapper
    {
        public event CandidateListHandler eventCandidateList;

        internal void Raise(refCandidateList list)
        {
            eventCandidateList?.Invoke(list);
        }
    }

    public abstract class BaseIME_Sharp
    {
        public CandidateListWrapper m_candidateListWrapper = new CandidateListWrapper();

        public abstract void Initialize(IntPtr hWnd);

        /// <summary>
        /// Opens (true) or closes the input method of the window.
        /// </summary>
        public abstract void setState(bool state);

        /// <summary>
        /// Full screen: the input method draws no candidate window of its own; the caller shows the list.
        /// </summary>
        public abstract void setFullScreen(bool fullScreen);
    }

    public class TSF : BaseIME_Sharp
    {
        private const int WM_IME_SETCONTEXT = 0x0281;
        private const int WM_IME_NOTIFY = 0x0282;
        private const int IMN_CHANGECANDIDATE = 0x0003;
        private const int IMN_CLOSECANDIDATE = 0x0004;
        private const int IMN_OPENCANDIDATE = 0x0005;
        private const long ISC_SHOWUIALLCANDIDATEWINDOW = 0x0000000F;

        [DllImport("imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);
        [DllImport("imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);
        [DllImport("imm32.dll")]
        private static extern bool ImmSetOpenStatus(IntPtr hIMC, bool fOpen);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        private static extern int ImmGetCandidateListW(IntPtr hIMC, int deIndex, byte[] lpCandList, int dwBufLen);
        [DllImport("user32.dll")]
        private static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private IntPtr _hWnd;
        private bool _fullScreen;

        public override void Initialize(IntPtr hWnd)
        {
            _hWnd = hWnd;
            HwndSource.FromHwnd(hWnd)?.AddHook(WndProc);
        }

        public override void setState(bool state)
        {
            IntPtr himc = ImmGetContext(_hWnd);
            if (himc == IntPtr.Zero) return;
            ImmSetOpenStatus(himc, state);
            ImmReleaseContext(_hWnd, himc);
        }

        public override void setFullScreen(bool fullScreen)
        {
            _fullScreen = fullScreen;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_IME_SETCONTEXT && _fullScreen)
            {
                handled = true;
                return DefWindowProc(hwnd, msg, wParam, new IntPtr(lParam.ToInt64() & ~ISC_SHOWUIALLCANDIDATEWINDOW));
            }
            if (msg == WM_IME_NOTIFY)
            {
                int command = wParam.ToInt32();
                if (command == IMN_OPENCANDIDATE || command == IMN_CHANGECANDIDATE)
                    m_candidateListWrapper.Raise(ReadCandidates(hwnd));
                else if (command == IMN_CLOSECANDIDATE)
                    m_candidateListWrapper.Raise(new refCandidateList());
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The current page of the candidate list (CANDIDATELIST: size, style, count, selection, page start, page size, offsets, strings).
        /// </summary>
        private static refCandidateList ReadCandidates(IntPtr hwnd)
        {
            var list = new refCandidateList();
            IntPtr himc = ImmGetContext(hwnd);
            if (himc == IntPtr.Zero) return list;
            try
            {
                int size = ImmGetCandidateListW(himc, 0, null, 0);
                if (size <= 0) return list;
                var buffer = new byte[size];
                ImmGetCandidateListW(himc, 0, buffer, size);
                int count = BitConverter.ToInt32(buffer, 8);
                int pageStart = BitConverter.ToInt32(buffer, 16);
                int pageSize = BitConverter.ToInt32(buffer, 20);
                int end = pageSize > 0 ? Math.Min(count, pageStart + pageSize) : count;
                for (int i = pageStart; i < end; i++)
                {
                    int offset = BitConverter.ToInt32(buffer, 24 + 4 * i);
                    int length = 0;
                    while (offset + length + 1 < size && (buffer[offset + length] != 0 || buffer[offset + length + 1] != 0))
                        length += 2;
                    list.Candidates.Add(System.Text.Encoding.Unicode.GetString(buffer, offset, length));
                }
            }
            finally
            {
                ImmReleaseContext(hwnd, himc);
            }
            return list;
        }
    }
}
