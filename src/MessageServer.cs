/*
 * Holds all in-game message content as char arrays and builds the three inboxes from saved level
 * progress. loadMessagesTextData fills the name, subject, image and sound tables. It then reads
 * three encrypted XML files, decrypts each and deserializes it as a list of strings, one per
 * message. setAllReceivedMessages must run after that load, because it indexes those tables by
 * level to decide which mission, reply and intel messages the player has received. Demo builds use
 * 3 levels instead of 8.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Spoids
{
    class MessageServer
    {

        public static void loadMessagesTextData()
        {
            //loads planet names
            planetNames[0] = ("Aleon".ToCharArray());
            planetNames[1] = ("Poltor".ToCharArray());
            planetNames[2] = ("Phycha".ToCharArray());
            planetNames[3] = ("Sasuva".ToCharArray());
            planetNames[4] = ("Eston".ToCharArray());
            planetNames[5] = ("Ceress".ToCharArray());
            planetNames[6] = ("Strodar".ToCharArray());
            planetNames[7] = ("Ardos".ToCharArray());
            planetImages[0] = Image.getImageInfo("Aleon");
            planetImages[1] = Image.getImageInfo("Poltor");
            planetImages[2] = Image.getImageInfo("Phycha");
            planetImages[3] = Image.getImageInfo("Sasuva");
            planetImages[4] = Image.getImageInfo("Onori");
            planetImages[5] = Image.getImageInfo("Eston");
            planetImages[6] = Image.getImageInfo("Strodar");
            planetImages[7] = Image.getImageInfo("Ardos");
            //loads character names
            characterNames[0] = ("T. Reinor".ToCharArray());
            characterNames[1] = ("Rann".ToCharArray());
            characterNames[2] = ("Lukim".ToCharArray());
            characterNames[3] = ("Mosper".ToCharArray());
            characterNames[4] = ("Belsath".ToCharArray());
            characterNames[5] = ("Riskal".ToCharArray());
            characterNames[6] = ("Nyrak".ToCharArray());
            characterNames[7] = ("Oesti".ToCharArray());
            aiChar = ("Oesti".ToCharArray());

            //loads subjects
            subjects[0] = ("Defense Training".ToCharArray());
            subjects[1] = ("Total Evacuation".ToCharArray());
            subjects[2] = ("Air Raid".ToCharArray());
            subjects[3] = ("Core Heist".ToCharArray());
            subjects[4] = ("Communication Repair".ToCharArray());
            subjects[5] = ("Research and Destroy".ToCharArray());
            subjects[6] = ("Diversion".ToCharArray());
            subjects[7] = ("Now or Never".ToCharArray());
            subjects[8] = ("Welcome".ToCharArray());
            subjects[9] = ("Faders / Radars".ToCharArray());
            subjects[10] = ("Fliers / Homing Missile".ToCharArray());
            subjects[11] = ("Transporters / B. Cannon".ToCharArray());
            subjects[12] = ("Carriers / Volt Bolter".ToCharArray());
            subjects[13] = ("Speed Up / Heat Ray".ToCharArray());
            subjects[14] = ("Flight Path Detection".ToCharArray());
            subjects[15] = ("Tower Priorities".ToCharArray());
            subjects[16] = ("Credits".ToCharArray());

            //loads response subjects 
            replySubjects[0] = ("Re: " + new string(subjects[0])).ToCharArray();
            replySubjects[1] = ("Re: " + new string(subjects[1])).ToCharArray();
            replySubjects[2] = ("Re: " + new string(subjects[2])).ToCharArray();
            replySubjects[3] = ("Re: " + new string(subjects[3])).ToCharArray();
            replySubjects[4] = ("Re: " + new string(subjects[4])).ToCharArray();
            replySubjects[5] = ("Re: " + new string(subjects[5])).ToCharArray();
            replySubjects[6] = ("Re: " + new string(subjects[6])).ToCharArray();
            replySubjects[7] = ("Re: " + new string(subjects[7])).ToCharArray();


            // Demo builds fill only the first 3 sound paths; the rest stay null.
            int numMissionsToCheck = 8;
            if (SpoidsGame.isDemo)
            {
                numMissionsToCheck = 3;
            }



            for (int i = 0; i < numMissionsToCheck; i++)
            {
                missionSounds[i] = "XACT/VisualizedSound/MissionMessages/Level" + (i + 1).ToString() + "MissionMessage";
            }
            for (int i = 0; i < numMissionsToCheck; i++)
            {
                replySounds[i] = "XACT/VisualizedSound/ReplyMessages/Level" + (i + 1).ToString() + "ReplyMessage";
            }
            // Intel has one more entry than missions, shown after the last level is complete. For
            // example, 8 missions give intel paths Level1 to Level9.
            for (int i = 0; i < numMissionsToCheck + 1; i++)
            {
                intelSounds[i] = "XACT/VisualizedSound/IntelMessages/Level" + (i + 1).ToString() + "IntelMessage";
            }


            // i runs over messageFileName in order: 0 is mission text, 1 reply text and 2 intel
            // text, and each replaces its list wholesale. Each file is read whole and closed
            // before decryption, and the decrypted bytes are parsed from a MemoryStream.
            for (int i = 0; i < 3; i++)
            {
                Stream inFile = new FileStream(messageFileName[i], FileMode.Open, FileAccess.Read);
                BinaryReader inFileReader = new BinaryReader(inFile);
                byte[] desEncryptedData = inFileReader.ReadBytes((int)inFileReader.BaseStream.Length);
                byte[] decryptedData = DataProtection.DecryptBytes(desEncryptedData, "<content-password>", "<content-salt>");
                inFileReader.Close();
                inFile.Close();

                inFile = new MemoryStream(decryptedData, 0, decryptedData.Length);

                // Each file must hold an XML-serialized List<string>. A string's position in the
                // list is the level index setAllReceivedMessages uses.
                XmlSerializer s = new XmlSerializer(typeof(List<string>));

                if (i == 0)
                {
                    List<string> missionsDeserialized = (List<string>)s.Deserialize(inFile);
                    missionMessageText = new List<char[]>();
                    for (int k = 0; k < missionsDeserialized.Count; k++)
                    {
                        missionMessageText.Add(missionsDeserialized[k].ToCharArray());
                    }
                }
                else if (i == 1)
                {
                    List<string> repliesDeserialized = (List<string>)s.Deserialize(inFile);
                    replyMessageText = new List<char[]>();
                    for (int k = 0; k < repliesDeserialized.Count; k++)
                    {
                        replyMessageText.Add(repliesDeserialized[k].ToCharArray());
                    }
                }
                else if (i == 2)
                {
                    List<string> infoDeserialized = (List<string>)s.Deserialize(inFile);
                    gameInfoMessageText = new List<char[]>();
                    for (int k = 0; k < infoDeserialized.Count; k++)
                    {
                        gameInfoMessageText.Add(infoDeserialized[k].ToCharArray());
                    }
                }
                inFile.Close();
            }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that edits it changes the title for
        /// everyone. levelIndex must be within 0 to 16.
        /// </summary>
        public static char[] getLevelName(int levelIndex)
        {
            return subjects[levelIndex];
        }

        public static char[] getPlanetName(int i)
        {
            return planetNames[i];
        }

        /// <summary>
        /// Rebuilds all three inboxes from scratch, so calling it again after progress changes
        /// doesn't duplicate entries.
        /// </summary>
        public static void setAllReceivedMessages()
        {
            missionMessageInbox.Clear();
            replyMessageInbox.Clear();
            gameInfoMessageInbox.Clear();

            int numMissionsToCheck = 8;
            if (SpoidsGame.isDemo)
            {
                numMissionsToCheck = 3;
            }

            for (int i = 0; i < numMissionsToCheck; i++)
            {
                LevelSaveInfo lInfo = PlayerData.getLevelScoreData(i);
                //if you need to go back and adjust the messages received for older missions everything should still work fine!!
                if (lInfo.levelState == LevelSaveInfo.UNLOCKED)
                {
                    missionMessageInbox.Add(new Message(missionMessageText[i], subjects[i], characterNames[i], MessageType.MISSION, null, planetImages[i], missionSounds[i], lInfo.missionMsgState, lInfo.missionDate));
                    if (i > 0)
                    {
                        replyMessageInbox.Add(new Message(replyMessageText[i - 1], replySubjects[i - 1], characterNames[i - 1], MessageType.REPLY, null, planetImages[i - 1], replySounds[i - 1], PlayerData.getLevelScoreData(i - 1).replyMsgState, lInfo.replyDate));
                    }
                    gameInfoMessageInbox.Add(new Message(gameInfoMessageText[i], subjects[i + 8], aiChar, MessageType.GAMEINFO, Image.getImageInfo("blank"), planetImages[i], intelSounds[i], lInfo.gameInfoMsgState, lInfo.gameinfoDate));
                }
                // No later level unlocks the reply to the final level or the ninth intel message,
                // so both are added once the last level is complete. The intel read state comes
                // from level index 8.
                if (i == 7 && PlayerData.lastLevelComplete)
                {
                    replyMessageInbox.Add(new Message(replyMessageText[i], replySubjects[i], characterNames[i], MessageType.REPLY, null, planetImages[i], replySounds[i], lInfo.replyMsgState, lInfo.replyDate));

                    lInfo = PlayerData.getLevelScoreData(i+1);
                    gameInfoMessageInbox.Add(new Message(gameInfoMessageText[i+1], subjects[i + 9], aiChar, MessageType.GAMEINFO, null, planetImages[i], intelSounds[i+1], lInfo.gameInfoMsgState, lInfo.gameinfoDate));
                }
            }
        }

        //store the text here!
        public static List<char[]> missionMessageText = new List<char[]>(8);
        /// <summary>
        /// These capacities are only initial sizes. The load replaces these lists, so they stay
        /// empty until loadMessagesTextData runs.
        /// </summary>
        public static List<char[]> replyMessageText = new List<char[]>(8);
        public static List<char[]> gameInfoMessageText = new List<char[]>(8);

        //list for message taskbar
        public static List<Message> missionMessageInbox = new List<Message>(8);
        public static List<Message> replyMessageInbox = new List<Message>(8);
        /// <summary>
        /// The intel inbox holds one more entry than the others: the extra message added after the
        /// last level.
        /// </summary>
        public static List<Message> gameInfoMessageInbox = new List<Message>(9);

        /// <summary>
        /// List order sets what each i branch in the load loop parses.
        /// </summary>
        private static List<string> messageFileName = new List<string>(3) { "Content/Messages/missionMessageText.xml", "Content/Messages/replyMessageText.xml", "Content/Messages/gameInfoMessageText.xml" };


        private static char[][] planetNames = new char[8][];
        private static char[][] characterNames = new char[8][];
        /// <summary>
        /// 17 slots: 8 level titles followed by 9 intel titles.
        /// </summary>
        private static char[][] subjects = new char[17][];
        private static char[][] replySubjects = new char[8][];

        private static ImageInfo[] planetImages = new ImageInfo[8];

        private static string[] missionSounds = new string[8];
        private static string[] replySounds = new string[8];
        /// <summary>
        /// 9 slots, matching the extra intel message.
        /// </summary>
        private static string[] intelSounds = new string[9];

        private static char[] aiChar;
}
}
