namespace Network

{

    /// <summary>

    /// ユーザー経験値 DTO

    /// </summary>

    public class UserExpDto

    {

        /// <summary>
        /// Current experience together with the start and end values of the present level range.
        /// </summary>
        public int current { get; set; }



        public int start { get; set; }



        public int end { get; set; }

    }



    /// <summary>

    /// 汎用アイテム DTO

    /// </summary>

    public class CommonItemDto

    {

        public string item_id { get; set; }



        public int quantity { get; set; }



        /// <summary>
        /// Amount changed by the operation, as opposed to the quantity held.
        /// </summary>
        public int changed { get; set; }

    }



    /// <summary>

    /// スタミナ回復時間 DTO

    /// </summary>

    public class UserStaminaDto

    {

        public int current { get; set; }



        public int max { get; set; }



        public int min { get; set; }



        /// <summary>
        /// Time value for stamina recovery, stored as an unsigned 64-bit number.
        /// </summary>
        public ulong time { get; set; }

    }



    /// <summary>

    /// 通貨 DTO

    /// </summary>

    public class UserQuartzDto

    {

        /// <summary>

        /// 引数なしコンストラクタ

        /// </summary>

        public UserQuartzDto()

        {

        }



        /// <summary>

        /// クォーツ総数量

        /// </summary>

        /// <value>The total quartz.</value>

        public int quantity { get; set; }



        /// <summary>

        /// クォーツ名称

        /// </summary>

        /// <value>The quartz name.</value>

        public string description { get; set; }



        /// <summary>

        /// クォーツ種別ID

        /// </summary>

        /// <value>The quartz tid.</value>

        public string tid { get; set; }



        /// <summary>

        /// 有償クォーツ

        /// </summary>

        /// <value>The quartz paid.</value>

        public int paid { get; set; }



        /// <summary>

        /// 無償クォーツ

        /// </summary>

        /// <value>The quartz earned.</value>

        public int earned { get; set; }

    }



    /// <summary>

    /// 期間 DTO

    /// </summary>

    public class CommonSpanDto

    {

        /// <summary>
        /// Copies type, start and end from the API data; dto must not be null.
        /// </summary>
        public CommonSpanDto(Dalnomex.Api.ConditionTimeResponseData dto)

        {

            this.type = dto.type;

            this.start = dto.start;

            this.end = dto.end;

        }



        /// <summary>

        /// 判定タイプ

        /// </summary>

        /// <value>The type.</value>

        public string type { get; set; }



        /// <summary>

        /// 開始時刻

        /// </summary>

        /// <value>The start.</value>

        public ulong start { get; set; }



        /// <summary>

        /// 終了時刻

        /// </summary>

        /// <value>The end.</value>

        public ulong end { get; set; }

    }



    /// <summary>

    /// DayTermList DTO

    /// </summary>

    public class DayTermListDto

    {

        /// <summary>
        /// Parameterless constructor so the list is never null.
        /// </summary>
        public DayTermListDto()

        {

            list = new System.Collections.Generic.List<DayTermDto>();

        }



        public DayTermListDto(Dalnomex.Api.ConditionDayTermResponseData dto)

        {

            list = new System.Collections.Generic.List<DayTermDto>();



            // A null source list gives an empty list, not null.
            if (dto.list != null)

            {

                foreach (Dalnomex.Api.ConditionDayTermListResponseData conditionDayTermListDto in dto.list)

                {

                    list.Add(new DayTermDto(conditionDayTermListDto));

                }

            }

        }



        public System.Collections.Generic.List<DayTermDto> list { get; set; }

    }



    /// <summary>

    /// DayTerm DTO

    /// </summary>

    public class DayTermDto

    {

        public DayTermDto()

        {

        }



        /// <summary>
        /// Copies only the day term value.
        /// </summary>
        public DayTermDto(Dalnomex.Api.ConditionDayTermListResponseData dto)

        {

            this.day_term = dto.day_term;

        }



        public GameEnum.DayTerm day_term { get; set; }

    }



    /// <summary>

    /// 時刻履歴 DTO

    /// </summary>

    public class UserTimeDto

    {

        /// <summary>
        /// Access, update, create and complete times, each as an unsigned 64-bit value.
        /// </summary>
        public ulong access { get; set; }



        public ulong update { get; set; }



        public ulong create { get; set; }



        public ulong complete { get; set; }

    }



    /// <summary>

    /// ユーザー誕生日 DTO

    /// </summary>

    public class CommonBirthdayDto

    {

        public int month { get; set; }



        public int day { get; set; }

    }



    /// <summary>

    /// 親密度 DTO

    /// </summary>

    public class IntimacyDto

    {

        /// <summary>
        /// Copies the character ID and level; dto must not be null.
        /// </summary>
        public IntimacyDto(Dalnomex.Api.ConditionIntimacyResponseData dto)

        {

            this.character_id = dto.character_id;

            this.level = dto.level;

        }



        /// <summary>

        /// キャラクターマスターID

        /// キャラクターID column

        /// </summary>

        public string character_id { get; set; }



        /// <summary>

        /// 親密度

        /// </summary>

        public int level { get; set; }

    }

}
