using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace Framework
{
    /// <summary>
    /// 数据对象的基类
    /// </summary>
    [Serializable]
    public abstract class Entity : ObservableObject
    {
        private string _ID;

        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { SetProperty(ref _ID, value); }
        }
        private DateTime _CreateDate;

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetProperty(ref _CreateDate, value); }
        }
        private DateTime _UpdateDate;

        /// <summary>
        /// 最近更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetProperty(ref _UpdateDate, value); }
        }
        private string _CreateUser;

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser
        {
            get { return _CreateUser; }
            set { SetProperty(ref _CreateUser, value); }
        }

        /// <summary>
        /// Each subclass returns its own serialized form of its attributes.
        /// </summary>
        public abstract string GetAttributes();

        /// <summary>
        /// 将GUID变成短字符串，作为Entity的内码
        /// </summary>
        public void SetIdentity()
        {
            // Overwrites any existing ID, so call it only when the entity is first created.
            this.ID = GuidTo16String();
        }

        public virtual bool LoadReferences()
        {
            return true;
        }

        /// <summary>
        /// 克隆实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T CloneEntity<T>()
        {
            // A new mapper configuration is built on every call; the map is T to T, so the copy
            // has the same runtime-independent shape as T, not of this instance's subclass.
            var mapConfig = new MapperConfiguration(cfg => { cfg.CreateMap<T, T>(); });
            var mapper = new Mapper(mapConfig);

            return mapper.Map<T>(this);
        }

        /// <summary>
        /// 获取Guid
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            long i = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);

            // The first eight bytes of a new GUID are read as a long; the subtraction wraps silently
            // in the default unchecked context, subtracting the current ticks mixes in time,
            // and x16 pads to exactly sixteen hex digits.
            return string.Format("{0:x16}", i - DateTime.Now.Ticks);
        }
    }
}
