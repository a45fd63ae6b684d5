/*
 * Holds serializable data classes for login responses and exercise scores, nested in an otherwise
 * empty Parser class. Unity's serializer matches public fields by name, so renaming a field
 * changes the key it reads or writes.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BackEndDataStructures
{
    [System.Serializable]
    public class Parser {
        public Parser() {
        }

        [System.Serializable]
        public class UserInfo
        {
            public ulong id;
            public string username;
            public string password;
            public string role;
        }

        [System.Serializable]
        public class ReciberLoginResponseUserInfo
        {
            public string access_token;
            /// <summary>
            /// Starts as an empty UserInfo so the field is never null before data fills it.
            /// </summary>
            public UserInfo user = new UserInfo();
        }

        [System.Serializable]
        public class SenderUserExercisePuntuation
        {
            public int userId;
            public int exerciseId;
            public int UT;
            public string role;
            /// <summary>
            /// Kept as a plain string; nothing here parses or checks its format.
            /// </summary>
            public string submittedTime;
            public float finalGrade;
            public ExerciseItem[] items;
            /// <summary>
            /// Hand-wash results sit outside the items array.
            /// </summary>
            public ExerciseItem handWashInit;
            public ExerciseItem handWashEnd;
        }

        [System.Serializable]
        public class ExerciseItem
        {
            public int itemId;
            public bool correct;
            public float grade;
        }

    }
}
