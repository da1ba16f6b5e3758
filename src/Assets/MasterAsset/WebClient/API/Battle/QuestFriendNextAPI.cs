/*
 * Defines the data shapes and request classes for the "api/quests/cancelFriendNext/{0}/{1}" GET
 * call. cancelFriendNextAPI.Request packs a type and stage id into a questNextRequest and passes
 * it to the cancelFriendNext constructor. The constructor substitutes those two numbers into the
 * URL. When the reply arrives, Success parses the JSON as a questNextRespons, calls update() on it
 * and hands it to the delegate that the wrapper bound to its own inherited Success handler.
 * cancelFriendNextRespons separately describes a nested payload of a random event, before and
 * after quest statuses, and rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.API;

namespace WebClient.API {
    /// <summary>
    /// Carries a type and a stage id; the constructor copies its stage_id argument into stageId.
    /// </summary>
    public class cancelFriendNextRequest {
        public int type;
        public int stageId;

        public cancelFriendNextRequest(int type, int stage_id) {
            this.type = type;
            stageId = stage_id;
        }
    }
     
    /// <summary>
    /// Describes a response made of three parts: an optional-by-shape randomEvent object, a
    /// questStatuses pair and a reward list, each declared as a nested class with public fields.
    /// </summary>
    public class cancelFriendNextRespons : WebClient.Struct.ApiStructBase {
        /// <summary>
        /// Groups an event id with adv, battle and friend sub-objects plus a time value.
        /// </summary>
        public class randomEventData {
            public int eventId;
            public advData adv;
            public class advData {
                public string script;
                public int advId;
            }
            public battleData battle;
            public class battleData {
                public int battleId;
                /// <summary>
                /// Each entry carries one equipped unit: character, weapon and costume ids with
                /// their levels, a partner level and the deck number it belongs to.
                /// </summary>
                public List<userData> user;
                public class userData {
                    public int userWeaponId;
                    public int characterId;
                    public int weaponId;
                    public int costumeId;
                    public int partnerLv;
                    public int weaponLevel;
                    public int costumeLevel;
                    public int deckNo;
                }
                public enemyData enemy;
                /// <summary>
                /// Holds two opponent units as flat fields suffixed 1 and 2 rather than as a list,
                /// next to the opponent's name and title id.
                /// </summary>
                public class enemyData {
                    public string userName;
                    public int userTitleId;
                    public int AttackPoint1;
                    public int AttackPoint2;
                    public int characterId1;
                    public int weaponId1;
                    public int costumeId1;
                    public int maxArmor1;
                    public int armor1;
                    public int prana1;
                    public int characterId2;
                    public int weaponId2;
                    public int costumeId2;
                    public int maxArmor2;
                    public int prana2;
                    public int armor2;
                }
            }
            public friendData friend;
            public class friendData {
                public int userId;
                public string name;
                public string profile;
                public int level;
                public int characterId;
                public int weaponId;
                public int costumeId;
                public int partnerLv;
                public int weaponLevel;
                public int costumeLevel;
            }
            public int time;
        }
        public randomEventData randomEvent;
     
        /// <summary>
        /// beforeStatus and afterStatus declare the same twelve fields, so a before value and an
        /// after value can be compared field by field.
        /// </summary>
        public class questStatusesData {
            public beforeStatusData beforeStatus;
            public class beforeStatusData {
                public int ap;
                public int exe;
                public int lv;
                public int stageId;
                public int qstSet;
                public int turn;
                public int czPlay;
                public int czTurn;
                public int czRank;
                public int time;
                public int preEventId;
                public int needExp;
            }
            public afterStatusData afterStatus;
            public class afterStatusData {
                public int ap;
                public int exe;
                public int lv;
                public int stageId;
                public int qstSet;
                public int turn;
                public int czPlay;
                public int czTurn;
                public int czRank;
                public int time;
                public int preEventId;
                public int needExp;
            }
        }
        public questStatusesData questStatuses;
     
        public class rewardData {
            public int cnt;
            public int itemId;
            public int messageId;
            public int type;
        }
        /// <summary>
        /// Each reward entry pairs an item id and count with a message id and a type.
        /// </summary>
        public List<rewardData> reward;
    }
 
    public class cancelFriendNext : ApiRequestBase {
        /// <summary>
        /// The success delegate is typed on questNextRespons, which is what Success parses and
        /// passes on.
        /// </summary>
        public delegate void DelegateQuestNext(questNextRespons res, ErrorClass error);
        private DelegateQuestNext quest_success;
 
        /// <summary>
        /// Two-slot path template, returned by Path; slot 0 takes the request type and slot 1 the
        /// stage id.
        /// </summary>
        protected string requestPath = "api/quests/cancelFriendNext/{0}/{1}";
        /// <summary>
        /// Fills the format slots in param.url_ with req.type, then req.stageId. For example, type
        /// 1 and stage 305 turn "{0}/{1}" into "1/305". The caller's callback is stored for
        /// Success.
        /// </summary>
        public cancelFriendNext(questNextRequest req, DelegateQuestNext func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out) {
            param = GetJobParam;
            param.method_ = MethodType.GET;
            param.url_ = string.Format(param.url_, req.type, req.stageId);
 
            quest_success = func;
        }
 
        public override string Path {
            get {
                return requestPath;
            }
        }
		
 
        /// <summary>
        /// base.Success handles www_ first; the inherited json and error are read afterwards.
        /// update() runs before the callback, so the receiver gets the updated object.
        /// </summary>
        public override void Success(WWW www_) {
            base.Success(www_);
            questNextRespons  result = ParseResponse<questNextRespons>(json);
            result.update();
            quest_success(result, error);
        }
        /// <summary>
        /// Adds nothing to the base handling; the failure delegate was already given to the base
        /// constructor.
        /// </summary>
        public override void Failure(WWW www_) {
            base.Failure(www_);
        }
        /// <summary>
        /// Returns a fresh parse of json as questNextRespons, without calling update() on it.
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse() {
            return ParseResponse<questNextRespons>(json);
        }
    }

    /// <summary>
    /// The wrapper binds its own inherited Success, Failure and TimeOut handlers as the three
    /// delegates, so results come back through AppAPIRequest&lt;questNextRespons&gt;.
    /// </summary>
    public class cancelFriendNextAPI : AppAPIRequest<questNextRespons> {
        public void Request(int type, int stage_id) {
            this.Request<cancelFriendNext>(new cancelFriendNext(new questNextRequest(type, stage_id), new cancelFriendNext.DelegateQuestNext(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
}
