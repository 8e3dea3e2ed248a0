-- Leaderboard database read by LeaderBoardsConnection (src/LeaderBoardsConnection.cs).
-- Load as root: mysql < db/schema.sql (safe to load again).
CREATE DATABASE IF NOT EXISTS scores;

-- The game reads: select gamertag, score, region from global order by score desc
CREATE TABLE IF NOT EXISTS scores.global (
    gamertag VARCHAR(32) NOT NULL,
    score INT NOT NULL,
    region VARCHAR(32) NOT NULL
);

-- The account named by the code's user and password strings. The game only selects; the tests
-- set their own rows through MySqlNetworking.command (insert, delete).
CREATE USER IF NOT EXISTS '<db-user>'@'%' IDENTIFIED BY '<db-password>';
GRANT SELECT, INSERT, DELETE ON scores.* TO '<db-user>'@'%';
