/*
 * Base for repositories that each hold one content type. The constructor registers the repository
 * with the ContentManager, which can then call SyncContent. A sync fetches the data for the type,
 * keeps the items the injected filter accepts, and replaces the stored list. It then updates usage
 * tracking and lets the subclass rebuild its own objects through OnAddContentData. Errors from
 * fetching, and from storing or rebuilding, are logged with the content type by the two Catch
 * handlers.
 */
using System.Linq;
using System.Collections.Generic;
using Zenject;
using Common.Content;
using RSG;
using UnityEngine;

using GalnoRex.Content;

namespace Common.Repositories
{
    public abstract class BaseRepository<T> :
        IContentContainer,
        IContentSyncable
        where T : IContentItemVO
    {
        private readonly ContentType _contentType;
        private readonly ContentUsageTracker _contentUsage;
            
        [Inject]
        protected BaseRepository(
            ContentType contentType,
            ContentManager contentManager,
            ContentUsageTracker contentUsage)
        {
            _contentType = contentType;
            _contentUsage = contentUsage;

            // SyncContent reads _contentFilter, which Zenject injects after construction, so a
            // sync only works once injection has finished.
            contentManager.RegisterContentSyncable(this);
        }

        public ContentType ContentType 
        {
            get { return _contentType; }
        }

        public IPromise SyncContent(ContentManager contentManager)
        {
            return contentManager.GetContentData<T>(_contentType)
                .Catch(ex =>
                {
                    Debug.LogErrorFormat("Error getting content {0} '{1}'", _contentType, ex.Message);
                })
                .Then(content =>
                {
                    var result = content.Where( item => _contentFilter.Filter(item) );

                    _vos.Clear();
                    _vos.AddRange(result);
                    // Releases spare capacity left over from a larger previous sync.
                    _vos.TrimExcess();

                    // _vos is already replaced here, so usage tracking and GetAllContent both see
                    // the new items.
                    _contentUsage.UpdateUsage(this);
                    OnAddContentData(_vos);

                    return Promise.Resolved();
                }).Catch(ex =>
                {
                    Debug.LogErrorFormat("Error Syncing {0} content to repository '{1}'", _contentType, ex.Message);
                });
        }

        [Inject]
        private Common.Content.IContentItemFilter _contentFilter;

        private List<T> _vos = new List<T>();

        protected abstract void OnAddContentData(IEnumerable<T> content);

        public IEnumerable<IContentItemVO> GetAllContent()
        {
            // OfType also drops null items from the result.
            return _vos.OfType<IContentItemVO>();
        }
    }
}
