-- Game data for LocalData.cs and NamePanel.cs (source of hylmdata.db).
-- Remake: rm -f Assets/StreamingAssets/hylmdata.db && sqlite3 Assets/StreamingAssets/hylmdata.db < Assets/StreamingAssets/hylmdata.sql
-- Enum numbers: Quality B=1 A=2 S=3; EquipType Arms=1 Armor=2 Ornaments=3;
-- RewardType Coin=1 Diamond=2 Power=3 Hero=4 Equip=5 EquipPiece=6
--   ArmsEquipPiece=7 ArmorEquipPiece=8 OrnamentsEquipPiece=9 (piece rewards: id = Quality);
-- SkillType ATTACK=0 CritalUp=6 SELFATTUp=14 RoundStartAttUp=1 ReduceDmgUp=8 SPUp=4 StartSP=5;
-- AttackType NORMAL=0 ITEM=2 POISON=1 RECOVER=4 SHIELD=5;
-- TargetType single=0 ROWALL=1; StandPosType TARGET=0 DONTMOVE=1 CENTER=2;
-- RoleType HERO=0 MONSTER=1; DialogStep BEFOREBATTLE1=0.
-- Lists are comma lists; Level.rewardCoin "min-max"; Level.reward2/3 and Rank.reward1-3 "type,id,min-max" or "0";
-- Chapter.BoxReward1-3 "type,id,count;..."; MonsterTeam and AI hold 9 slots (0 = empty).

CREATE TABLE Hero (ID INTEGER PRIMARY KEY, Quality INTEGER, Title TEXT, Name TEXT, Hp INTEGER, Att INTEGER, Def INTEGER, Speed REAL,
  LvHp INTEGER, LvAtt INTEGER, LvDef INTEGER, LvSpeed INTEGER, StepHp INTEGER, StepAtt INTEGER, StepDef INTEGER, StepSpeed INTEGER,
  Icon TEXT, NormalAttack INTEGER, Note TEXT, Skill TEXT, BattleTalk TEXT, SkillSound TEXT);
INSERT INTO Hero VALUES
 (1,1,'新手剑士','莉娜',600,60,20,1.0,60,6,2,0,120,12,4,0,'hero01',1,'勇敢的剑士，冲在队伍最前面。','101,201,202','跟我上！','hero01'),
 (2,1,'森林弓手','艾米',450,70,12,1.2,45,7,1,0,90,14,2,0,'hero02',2,'百步穿杨的弓手。','102,203,205','看箭！','hero02'),
 (3,1,'见习牧师','小雪',500,40,15,0.9,50,4,2,0,100,8,3,0,'hero03',2,'为同伴恢复生命。','103,206,204','别怕，有我在。','0'),
 (4,1,'重甲卫士','铁心',800,45,30,0.8,80,4,3,0,160,9,6,0,'hero04',1,'坚固的盾牌守护队友。','105,204,201','躲到我身后！','hero04'),
 (5,2,'毒雾术士','薇拉',550,85,16,1.1,55,9,2,0,110,17,3,0,'hero05',2,'擅长用毒的术士。','104,202,203','中毒的滋味如何？','hero05'),
 (6,2,'疾风刺客','影',520,95,14,1.4,52,10,1,0,104,19,3,0,'hero06',1,'来无影去无踪。','101,201,205','太慢了！','hero06'),
 (7,3,'光之圣女','艾莉丝',700,90,25,1.1,70,10,3,0,140,20,5,0,'hero07',2,'传说中的圣女。','106,206,204','光芒会守护大家。','hero07'),
 (8,3,'龙骑士','雷恩',900,110,28,1.0,90,12,3,0,180,24,6,0,'hero08',1,'驾驭巨龙的骑士。','101,202,205','龙之力量！','hero08');

CREATE TABLE Monster (ID INTEGER PRIMARY KEY, Name TEXT, Hp INTEGER, Att INTEGER, Def INTEGER, Speed REAL,
  LvHp INTEGER, LvAtt INTEGER, LvDef INTEGER, LvSpeed INTEGER, StepHp INTEGER, StepAtt INTEGER, StepDef INTEGER, StepSpeed INTEGER,
  Icon TEXT, Boss INTEGER, SizeOffset REAL, MoveSpeed REAL, NormalAttack INTEGER, Skill TEXT, AttackAnim TEXT, SkillAnim TEXT, Note TEXT, DeadSound TEXT);
INSERT INTO Monster VALUES
 (1,'史莱姆',300,30,8,0.8,30,3,1,0,60,6,2,0,'monster01',0,0,3.0,3,'0','0','0','软软的史莱姆。','0'),
 (2,'哥布林',350,40,10,1.0,35,4,1,0,70,8,2,0,'monster02',0,0,3.5,3,'0','0','0','狡猾的哥布林。','monster02'),
 (3,'骷髅弓手',320,45,8,1.1,32,5,1,0,64,9,2,0,'monster03',0,0,3.0,4,'0','attack2','0','远处放箭的骷髅。','0'),
 (4,'石头人',600,35,25,0.7,60,3,3,0,120,7,5,0,'monster04',0,0.2,2.5,3,'0','0','0','皮糙肉厚。','0'),
 (5,'哥布林王',1500,70,20,1.0,150,7,2,0,300,14,4,0,'monster05',1,0.5,3.0,3,'301','0','attack2','哥布林的首领。','monster05'),
 (6,'巨龙',2500,90,30,1.0,250,9,3,0,500,18,6,0,'monster06',1,0.8,3.0,4,'302','0','attack2','沉睡千年的巨龙。','monster06'),
 (7,'狼人',400,45,10,1.0,40,4,1,0,80,8,2,0,'monster01',0,0,3.0,3,'0','0','0','狼人。','0'),
 (8,'蝙蝠',440,49,11,1.0,44,4,1,0,88,8,2,0,'monster02',0,0,3.0,3,'0','0','0','蝙蝠。','0'),
 (9,'蘑菇怪',480,53,12,1.0,48,4,1,0,96,8,2,0,'monster03',0,0,3.0,3,'0','0','0','蘑菇怪。','0'),
 (10,'幽灵',520,57,13,1.0,52,4,1,0,104,8,2,0,'monster04',0,0,3.0,3,'0','0','0','幽灵。','0'),
 (11,'火蜥蜴',560,61,14,1.0,56,4,1,0,112,8,2,0,'monster01',0,0,3.0,3,'0','0','0','火蜥蜴。','0'),
 (12,'冰精灵',600,65,15,1.0,60,4,1,0,120,8,2,0,'monster02',0,0,3.0,3,'0','0','0','冰精灵。','0'),
 (13,'沙虫',640,69,16,1.0,64,4,1,0,128,8,2,0,'monster03',0,0,3.0,3,'0','0','0','沙虫。','0'),
 (14,'树妖',680,73,17,1.0,68,4,1,0,136,8,2,0,'monster04',0,0,3.0,3,'0','0','0','树妖。','0'),
 (15,'石像鬼',720,77,18,1.0,72,4,1,0,144,8,2,0,'monster01',0,0,3.0,3,'0','0','0','石像鬼。','0'),
 (16,'暗影骑士',760,81,19,1.0,76,4,1,0,152,8,2,0,'monster02',0,0,3.0,3,'0','0','0','暗影骑士。','0');

CREATE TABLE Equip (ID INTEGER PRIMARY KEY, Name TEXT, Quality INTEGER, EquipType INTEGER, NeedPiece INTEGER,
  Att INTEGER, Def INTEGER, Life INTEGER, Speed INTEGER, StepAtt INTEGER, StepDef INTEGER, StepLife INTEGER, StepSpeed INTEGER, Icon TEXT, Note TEXT);
INSERT INTO Equip VALUES
 (1,'铁剑',1,1,10,20,0,0,0,5,0,0,0,'equip01','普通的铁剑。'),
 (2,'精钢长剑',2,1,20,45,0,0,0,10,0,0,0,'equip02','锋利的长剑。'),
 (3,'屠龙剑',3,1,30,90,0,0,0,20,0,0,0,'equip03','传说中的神剑。'),
 (4,'皮甲',1,2,10,0,15,0,0,0,4,0,0,'equip04','轻便的皮甲。'),
 (5,'锁子甲',2,2,20,0,35,0,0,0,8,0,0,'equip05','结实的锁子甲。'),
 (6,'龙鳞甲',3,2,30,0,70,0,0,0,15,0,0,'equip06','龙鳞打造的铠甲。'),
 (7,'护身符',1,3,10,0,0,150,0,0,0,30,0,'equip07','增加生命。'),
 (8,'疾风靴',2,3,20,0,0,0,5,0,0,0,1,'equip08','增加速度。'),
 (9,'生命宝珠',3,3,30,0,0,600,0,0,0,120,0,'equip09','大幅增加生命。');

CREATE TABLE Skill (ID INTEGER PRIMARY KEY, Name TEXT, SkillType INTEGER, AttackType INTEGER, TargetType INTEGER, FxPosType INTEGER,
  StandPosType INTEGER, TargetCount INTEGER, AttackPercent INTEGER, Crital INTEGER, Note TEXT, HitFx TEXT, AttFx TEXT, Icon TEXT,
  UnlockStep INTEGER, UnlockLv INTEGER, Sound TEXT, SoundOnece TEXT);
INSERT INTO Skill VALUES
 (1,'斩击',0,0,0,0,0,1,100,5,'近身攻击一个敌人。','hit01','0','skill01',0,0,'0','0'),
 (2,'射击',0,2,0,0,1,1,100,5,'远程攻击一个敌人。','hit02','arrow01','skill02',0,0,'0','0'),
 (3,'撞击',0,0,0,0,0,1,100,0,'怪物的近身攻击。','hit01','0','skill03',0,0,'0','0'),
 (4,'投石',0,2,0,0,1,1,100,0,'怪物的远程攻击。','hit02','stone01','skill04',0,0,'0','0'),
 (101,'旋风斩',0,0,1,0,0,3,180,10,'攻击一排敌人，造成180%伤害。','hit03','0','skill101',0,0,'skill101','0'),
 (102,'穿云箭',0,2,0,0,1,1,250,20,'对一个敌人造成250%伤害。','hit02','arrow02','skill102',0,0,'skill102','0'),
 (103,'治愈之光',0,4,0,0,1,1,150,0,'为生命最少的队友恢复生命。','heal01','0','skill103',0,0,'skill103','0'),
 (104,'毒雾',0,1,1,0,2,3,120,0,'使一排敌人中毒。','poison01','0','skill104',0,0,'skill104','0'),
 (105,'守护之盾',0,5,0,0,1,1,100,0,'为队友加上护盾。','shield01','0','skill105',0,0,'skill105','0'),
 (106,'圣光审判',0,0,1,0,2,3,220,15,'攻击一排敌人，造成220%伤害。','hit04','0','skill106',0,0,'skill106','0'),
 (201,'会心',6,0,0,0,1,0,10,0,'暴击率提高10%。','0','0','skill201',2,0,'0','0'),
 (202,'勇猛',14,0,0,0,1,0,10,0,'攻击提高10%。','0','0','skill202',0,10,'0','0'),
 (203,'战吼',1,0,1,0,1,3,5,0,'回合开始时提高一排队友攻击5%。','buff01','0','skill203',3,0,'0','buff01'),
 (204,'坚韧',8,0,0,0,1,0,10,0,'受到的伤害降低10%。','0','0','skill204',0,20,'0','0'),
 (205,'蓄力',4,0,0,0,1,0,20,0,'怒气获得提高20%。','0','0','skill205',2,0,'0','0'),
 (206,'先声夺人',5,0,0,0,1,0,50,0,'战斗开始时获得50点怒气。','0','0','skill206',0,5,'0','0'),
 (301,'王者怒吼',0,0,1,0,0,3,150,0,'攻击一排敌人。','hit03','0','skill301',0,0,'0','0'),
 (302,'龙息',0,1,1,0,2,3,200,0,'喷出毒焰攻击一排敌人。','fire01','0','skill302',0,0,'0','0');

CREATE TABLE MonsterTeam (ID INTEGER PRIMARY KEY, MonsterID TEXT, MonsterLv TEXT, MonsterStep TEXT);
INSERT INTO MonsterTeam VALUES
 (1,'1,0,0,0,0,0,0,0,0','1,0,0,0,0,0,0,0,0','0,0,0,0,0,0,0,0,0'),
 (2,'1,1,0,0,0,0,0,0,0','1,2,0,0,0,0,0,0,0','0,0,0,0,0,0,0,0,0'),
 (3,'2,1,0,3,0,0,0,0,0','2,2,0,2,0,0,0,0,0','0,0,0,0,0,0,0,0,0'),
 (4,'2,2,1,3,0,3,0,0,0','3,3,3,3,0,3,0,0,0','0,0,0,0,0,0,0,0,0'),
 (5,'4,2,2,3,0,3,0,0,0','4,4,4,4,0,4,0,0,0','1,0,0,0,0,0,0,0,0'),
 (6,'2,5,2,3,0,3,0,0,0','5,6,5,5,0,5,0,0,0','0,1,0,0,0,0,0,0,0'),
 (7,'4,4,4,3,3,3,0,0,0','8,8,8,8,8,8,0,0,0','1,1,1,1,1,1,0,0,0'),
 (8,'4,6,4,3,3,3,0,0,0','10,12,10,10,10,10,0,0,0','1,2,1,1,1,1,0,0,0');

CREATE TABLE Level (ID INTEGER PRIMARY KEY, Name TEXT, Des TEXT, Round1 INTEGER, Round2 INTEGER, Round3 INTEGER, Scene INTEGER,
  rewardCoin TEXT, reward2 TEXT, reward3 TEXT, mission1count INTEGER, mission2count INTEGER);
INSERT INTO Level VALUES
 (0,'序章','传说的开始。',6,0,0,1,'0','0','0',5,0),
 (1,'1-1 村口','史莱姆出现在村口。',1,0,0,1,'100-150','7,1,1-2','0',5,0),
 (2,'1-2 小路','路上的小怪。',1,2,0,1,'110-160','8,1,1-2','0',6,0),
 (3,'1-3 树林','林中有埋伏。',2,3,0,1,'120-170','9,1,1-2','2,0,5-10',6,1),
 (4,'1-4 哥布林营地','击败哥布林王。',3,3,6,1,'200-300','7,2,1-1','2,0,10-20',8,1),
 (5,'2-1 山脚','山脚下的敌人。',3,4,0,1,'150-200','8,2,1-2','0',6,1),
 (6,'2-2 山道','石头人挡路。',4,5,0,1,'160-220','9,2,1-2','0',6,1),
 (7,'2-3 山洞','洞中的骷髅。',4,5,5,1,'180-240','7,2,1-2','2,0,10-20',8,1),
 (8,'2-4 山顶','哥布林王再次出现。',5,5,6,1,'250-350','6,3,2-3','2,0,20-30',8,2),
 (9,'3-1 荒原','进入荒原。',5,7,0,2,'200-300','8,3,1-1','0',8,2),
 (10,'3-2 废墟','废墟里的石头人。',7,7,0,2,'220-320','9,3,1-1','0',8,2),
 (11,'4-1 龙谷入口','龙的气息。',7,7,0,2,'240-340','7,3,1-1','2,0,10-20',8,2),
 (12,'4-2 龙谷','深入龙谷。',7,7,8,2,'260-360','6,6,1-2','2,0,20-30',10,2),
 (13,'5-1 龙巢','巨龙的巢穴。',7,8,0,2,'300-400','6,9,1-2','0',10,3),
 (14,'5-2 决战','击败巨龙。',7,8,8,2,'400-500','4,7,1-1','2,0,30-50',10,3);

CREATE TABLE Chapter (ID INTEGER PRIMARY KEY, Name TEXT, HeadId INTEGER, Level TEXT, BoxReward1 TEXT, BoxReward2 TEXT, BoxReward3 TEXT);
INSERT INTO Chapter VALUES
 (1,'第一章 出发',5,'1,2,3,4','1,0,500','1,0,1000;2,0,20','2,0,50;6,1,5'),
 (2,'第二章 山岭',5,'5,6,7,8','1,0,800','1,0,1500;2,0,30','2,0,80;6,2,5'),
 (3,'第三章 荒原',4,'9,10','1,0,1000','2,0,40','2,0,100'),
 (4,'第四章 龙谷',6,'11,12','1,0,1200','2,0,50','2,0,120'),
 (5,'第五章 龙巢',6,'13,14','1,0,1500','2,0,60','4,8,1');

CREATE TABLE MapScene (ID INTEGER PRIMARY KEY, Name TEXT, Chapter TEXT);
INSERT INTO MapScene VALUES (1,'翡翠森林','1,2'), (2,'龙之荒原','3,4,5');

CREATE TABLE Rank (ID INTEGER PRIMARY KEY, Name TEXT, Pic TEXT, reward1 TEXT, reward2 TEXT, reward3 TEXT);
INSERT INTO Rank VALUES
 (1,'青铜III','rank01','1,0,500-500','0','0'),
 (2,'青铜II','rank01','1,0,600-600','0','0'),
 (3,'青铜I','rank01','1,0,800-800','2,0,10-10','0'),
 (4,'白银III','rank02','1,0,1000-1000','2,0,10-10','0'),
 (5,'白银II','rank02','1,0,1200-1200','2,0,15-15','0'),
 (6,'白银I','rank02','1,0,1500-1500','2,0,20-20','7,1,2-3'),
 (7,'黄金III','rank03','1,0,1800-1800','2,0,20-20','8,1,2-3'),
 (8,'黄金II','rank03','1,0,2000-2000','2,0,25-25','9,1,2-3'),
 (9,'黄金I','rank03','1,0,2500-2500','2,0,30-30','7,2,2-3'),
 (10,'铂金III','rank04','1,0,3000-3000','2,0,30-30','8,2,2-3'),
 (11,'铂金II','rank04','1,0,3500-3500','2,0,35-35','9,2,2-3'),
 (12,'铂金I','rank04','1,0,4000-4000','2,0,40-40','7,3,1-2'),
 (13,'钻石III','rank05','1,0,4500-4500','2,0,45-45','8,3,1-2'),
 (14,'钻石II','rank05','1,0,5000-5000','2,0,50-50','9,3,1-2'),
 (15,'钻石I','rank05','1,0,6000-6000','2,0,60-60','7,3,2-3'),
 (16,'大师','rank06','1,0,8000-8000','2,0,80-80','8,3,2-3'),
 (17,'王者','rank07','1,0,10000-10000','2,0,100-100','9,3,2-3');

CREATE TABLE HeroUpdate (ID INTEGER PRIMARY KEY, Time REAL, QuickPrice INTEGER);
-- One row per level step 1->2 .. 99->100 (GameManager.HeroMaxLevel = 100): Time = 2*ID minutes, QuickPrice = ID.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 99)
INSERT INTO HeroUpdate SELECT i, 2.0 * i, i FROM n;

CREATE TABLE AI (ID INTEGER PRIMARY KEY, Name TEXT, Rank INTEGER, Team TEXT, Lv TEXT, Step TEXT);
INSERT INTO AI VALUES
 (1,'无敌战神',17,'8,7,6,5,4,3,2,1,0','60,60,55,55,50,50,50,50,0','5,5,4,4,4,4,4,4,0'),
 (2,'龙骑统领',16,'8,7,6,5,4,3,2,0,0','55,55,50,50,45,45,45,0,0','4,4,4,4,3,3,3,0,0'),
 (3,'圣光之子',15,'7,6,5,4,3,2,0,0,0','50,50,45,45,40,40,0,0,0','4,4,3,3,3,3,0,0,0'),
 (4,'暗影刺客',13,'6,5,4,3,2,1,0,0,0','45,45,40,40,35,35,0,0,0','3,3,3,3,2,2,0,0,0'),
 (5,'铁壁队长',11,'4,5,3,2,1,0,0,0,0','40,40,35,35,30,0,0,0,0','3,3,2,2,2,0,0,0,0'),
 (6,'毒雾女巫',9,'5,3,2,1,0,0,0,0,0','35,30,30,30,0,0,0,0,0','2,2,2,2,0,0,0,0,0'),
 (7,'森林游侠',7,'2,3,1,4,0,0,0,0,0','25,25,25,25,0,0,0,0,0','2,1,1,1,0,0,0,0,0'),
 (8,'见习骑士',5,'1,2,3,0,0,0,0,0,0','20,20,20,0,0,0,0,0,0','1,1,1,0,0,0,0,0,0'),
 (9,'村口少年',4,'1,4,0,0,0,0,0,0,0','15,15,0,0,0,0,0,0,0','1,1,0,0,0,0,0,0,0'),
 (10,'路过的猫',3,'2,3,0,0,0,0,0,0,0','10,10,0,0,0,0,0,0,0','0,0,0,0,0,0,0,0,0'),
 (11,'小小冒险家',2,'1,2,0,0,0,0,0,0,0','5,5,0,0,0,0,0,0,0','0,0,0,0,0,0,0,0,0'),
 (12,'新人',1,'1,0,0,0,0,0,0,0,0','3,0,0,0,0,0,0,0,0','0,0,0,0,0,0,0,0,0');

CREATE TABLE Tips (ID INTEGER PRIMARY KEY, tip TEXT);
INSERT INTO Tips VALUES
 (1,'上阵的战娘越多，战斗越轻松。'),
 (2,'训练场可以让战娘在你离开时升级。'),
 (3,'集齐装备碎片可以合成装备。'),
 (4,'竞技场每升一个段位都能领取奖励。'),
 (5,'章节星数达到要求可以打开宝箱。');

CREATE TABLE Dictionary (ID INTEGER PRIMARY KEY, AttackType TEXT, DamageType TEXT, Story1 TEXT, Story2 TEXT, Story3 TEXT);
INSERT INTO Dictionary VALUES
 (1,'近战','物理','莉娜出生在边境的小村。','她立志成为最强的剑士。','如今她带领伙伴踏上旅程。'),
 (2,'远程','物理','艾米在森林中长大。','她的箭从不落空。','她为守护森林而战。'),
 (3,'远程','治疗','小雪是教会的见习牧师。','她能治愈伤痛。','她相信光明终会到来。'),
 (4,'近战','防御','铁心曾是王城卫士。','他的盾从未被击破。','他发誓守护每一位同伴。'),
 (5,'远程','毒素','薇拉精通各种毒药。','她曾被逐出魔法学院。','她在寻找解毒的秘方。'),
 (6,'近战','物理','影是神秘的刺客。','没有人见过她的真面目。','她只为正义出手。'),
 (7,'远程','魔法','艾莉丝是光之圣女。','她的祈祷能驱散黑暗。','她在等待命中的勇者。'),
 (8,'近战','物理','雷恩是最后的龙骑士。','他与巨龙结下契约。','他要阻止龙之灾难。');

CREATE TABLE Dialog (LevelID INTEGER, RoleType INTEGER, RoleID INTEGER, Dialog TEXT, Step INTEGER);
INSERT INTO Dialog VALUES
 (1,1,1,'咕噜咕噜……不许过去！',0),
 (1,0,1,'一只史莱姆而已，看我的！',0),
 (4,1,5,'敢闯我的营地，找死！',0),
 (4,0,1,'哥布林王，今天就是你的末日！',0),
 (14,1,6,'渺小的人类……',0),
 (14,0,8,'巨龙，我来履行契约了。',0);

CREATE TABLE WrongName (Name TEXT);
INSERT INTO WrongName VALUES ('管理员'), ('GM'), ('admin'), ('客服');

CREATE TABLE Name (Name01 TEXT, Name02 TEXT);
INSERT INTO Name VALUES
 ('勇敢的','剑士'), ('快乐的','小猫'), ('神秘的','旅人'), ('机智的','法师'), ('可爱的','兔子'), ('沉默的','骑士');
