/*
 * Fixed-size cache of named entries held in one list sorted by each entry's CompareTo, lowest
 * first. Adding or reading an entry refreshes its priority and re-sorts, and when the list is full
 * the entry at index 0 is evicted. With CommonCacheInfo entries, whose priority is a timestamp,
 * this removes the least recently used one. When OnRemove is set, it is called before any entry
 * leaves through eviction, TryRemoveItem, ResizeCache or ClearCache.
 */
using System;
using System.Collections.Generic;

public class PriorityCache<T>
{
    private int _maxCount;
    private List<ICacheInfo<T>> _cache;

    /// <summary>
    /// 新建缓冲区
    /// </summary>
    /// <param name="maxCount">缓冲区总size大小</param>
    public PriorityCache( int maxCount )
    {
        _maxCount = maxCount;
        _cache = new List<ICacheInfo<T>>();
    }

    /// <summary>
    /// Receives each entry just before it is dropped, while it is still in the list.
    /// </summary>
    private Action<ICacheInfo<T>> _onRemove;

    /// <summary>
    /// 移除对象调用的方法
    /// </summary>
    public Action<ICacheInfo<T>> OnRemove
    {
        get { return _onRemove; }
        set { _onRemove = value; }
    }

    /// <summary>
    /// 移除对象调用的方法 私有方法
    /// </summary>
    private void OnRemoveCallback(ICacheInfo<T> info)
    {
        if ( _onRemove != null )
        {
            _onRemove(info);
        }
    }
    /// <summary>
    /// 获得最大值
    /// </summary>
    public int MaxCount
    {
        get { return _maxCount; }
    }

    /// <summary>
    /// 改变Cache大小
    /// </summary>
    /// <param name="maxCount">Size大小</param>
    public void ResizeCache( int maxCount )
    {
        // Names come back lowest priority first, so cutting 10 entries to 4 removes the names at
        // indices 0 to 5.
        List<string> keys = GetCacheListNames();
        if ( keys != null && maxCount > 0 && keys.Count > maxCount )
        {
            for ( int i = 0; i < keys.Count - maxCount; i++ )
            {
                TryRemoveItem( keys[i] );
            }
        }

        // A size of zero or less removes nothing but makes every later TryAddItem return false.
        _maxCount = maxCount;
    }

    /// <summary>
    /// 获得缓冲区集合
    /// </summary>
    public List<T> GetCacheList()
    {
        List<T> list = new List<T>();

        if ( _cache != null )
        {
            for ( int i = 0; i < _cache.Count; i++ )
            {
                list.Add( _cache[i].Item );
            }
        }

        return list;
    }

    /// <summary>
    /// 获得缓冲区名集合
    /// </summary>
    public List<string> GetCacheListNames()
    {
        List<string> list = new List<string>();

        if ( _cache != null )
        {
            for ( int i = 0; i < _cache.Count; i++ )
            {
                list.Add( _cache[i].Name );
            }
        }

        return list;
    }

    /// <summary>
    /// 返回item
    /// </summary>
    private ICacheInfo<T> FindItem( string name )
    {
        // Linear search; the first entry whose Name equals name wins.
        ICacheInfo<T> info = _cache.Find(
            delegate ( ICacheInfo<T> arg ) { return arg.Name.Equals( name ); }
        );

        return info;
    }

    /// <summary>
    /// 方法1：增物体，Cache满，每次删除权重小的
    /// </summary>
    /// <returns>true:成功增加物体，false:物体已存在</returns>
    public bool TryAddItem<TInfo>( string name, T obj ) where TInfo : ICacheInfo<T>, new()
    {
        if ( _cache != null && _maxCount > 0 )
        {
            ICacheInfo<T> info = FindItem( name );

            if ( info != null )
            {
                // An existing name only has its priority refreshed; the stored object is not
                // replaced and the call returns false.
                info.RefreshPriority();
                _cache.Sort();
            }
            else
            {
                // Evicts from the front until there is room for one more entry.
                while ( _cache.Count >= _maxCount )
                {
                    OnRemoveCallback( _cache[0] );
                    _cache.RemoveAt( 0 );
                }

                TInfo newInfo = new TInfo();
                newInfo.RefreshPriority();
                newInfo.Name = name;
                newInfo.Item = obj;

                // New entries are appended without sorting; for timestamp priorities the newest
                // tick already belongs at the end.
                _cache.Add( newInfo );
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 方法1：增物体，Cache满，每次删除权重小的
    /// </summary>
    /// <returns>true:成功增加物体，false:物体已存在</returns>
    public bool TryAddItem<TInfo>( string name, TInfo newItem ) where TInfo : ICacheInfo<T>
    {
        if ( _cache != null && _maxCount > 0 )
        {
            ICacheInfo<T> info = FindItem( name );

            if ( info != null )
            {
                info.RefreshPriority();
                _cache.Sort();
            }
            else
            {
                while ( _cache.Count >= _maxCount )
                {
                    OnRemoveCallback( _cache[0] );
                    _cache.RemoveAt( 0 );
                }

                // The given entry is stored with whatever priority it already has and is not
                // refreshed here.
                _cache.Add( newItem );
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 试图获得物体
    /// </summary>
    /// <returns>成功返回obj, 失败返回null</returns>
    public T TryGetItem( string name )
    {
        ICacheInfo<T> info = FindItem( name );

        if ( info != null )
        {
            // A read counts as use and moves the entry towards the end of the list.
            info.RefreshPriority();
            _cache.Sort();
            return info.Item;
        }

        // A miss returns default(T), null for reference types.
        return default(T);
    }

    /// <summary>
    /// 试图删除物体
    /// </summary>
    public void TryRemoveItem( string name )
    {
        ICacheInfo<T> info = FindItem( name );

        if ( info != null )
        {
            OnRemoveCallback( info );
            _cache.Remove( info );
        }
    }

    /// <summary>
    /// 清空缓冲区
    /// </summary>
    public void ClearCache()
    {
        if (_onRemove != null)
        {
            for (int i = 0; i < _cache.Count; i++)
            {
                OnRemoveCallback(_cache[i]);
            }
        }
        _cache.Clear();
    }
}
