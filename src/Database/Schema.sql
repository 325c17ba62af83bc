-- OblaVik database: one table for each [Table] model.
-- Columns read back as the model's property type: INT for int properties, DATETIME for dates,
-- VARCHAR for strings. Mapped columns are NOT NULL (a NULL cannot be assigned by reflection).
-- Can be loaded again: existing tables are kept.

CREATE TABLE IF NOT EXISTS users (
    id INT NOT NULL AUTO_INCREMENT,
    mail VARCHAR(255) NOT NULL,
    password VARCHAR(512) NOT NULL,
    last_action_date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    sex INT NOT NULL DEFAULT 0,
    theme_name VARCHAR(100) NOT NULL DEFAULT 'default',
    PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS playlists (
    id INT NOT NULL AUTO_INCREMENT,
    name VARCHAR(255) NOT NULL DEFAULT '',
    user_id INT NOT NULL DEFAULT 0,
    created_date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (id),
    KEY (user_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS videos (
    id INT NOT NULL AUTO_INCREMENT,
    youtube_id VARCHAR(64) NOT NULL,
    playlist_id INT NOT NULL DEFAULT 0,
    added_date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (id),
    KEY (playlist_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS search_history (
    id INT NOT NULL AUTO_INCREMENT,
    search_term VARCHAR(500) NOT NULL,
    language VARCHAR(10) NOT NULL DEFAULT '',
    PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS updater (
    id INT NOT NULL AUTO_INCREMENT,
    date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    link VARCHAR(500) NOT NULL DEFAULT '',
    version VARCHAR(50) NOT NULL DEFAULT '',
    PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS video_rate (
    id INT NOT NULL AUTO_INCREMENT,
    youtube_id VARCHAR(64) NOT NULL,
    action INT NOT NULL DEFAULT 0,
    action_value INT NOT NULL DEFAULT 0,
    PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS public_playlists (
    id INT NOT NULL AUTO_INCREMENT,
    playlist_id INT NOT NULL,
    name VARCHAR(255) NOT NULL DEFAULT '',
    PRIMARY KEY (id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
